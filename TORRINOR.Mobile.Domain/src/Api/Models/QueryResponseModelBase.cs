using System.Collections.Generic;

namespace TORRINOR.Mobile.Domain.Api.Models
{
    /// <summary>
    /// One page of a list query with the totals; PageIndex starts at 1.
    /// </summary>
    public class QueryResponseModelBase<T>
    {
        public List<T> Items { get; set; }
        public int TotalItems { get; set; }
        public int TotalPages { get; set; }
        public int PageIndex { get; set; }
    }
}
