namespace TORRINOR.Mobile.Domain.Api.Models
{
    /// <summary>
    /// Paging, sorting and search of a list query; PageIndex starts at 1.
    /// </summary>
    public class QueryModel
    {
        public int PageSize { get; set; }
        public int PageIndex { get; set; }
        public string SortBy { get; set; }
        public SortDirectionEnum SortDirection { get; set; }
        public string SearchString { get; set; }
    }
}
