/*
 * Contract that holds memberships: get all of them or the default one, set them from either a
 * MembershipDTO list or a MembershipModel list, and clear them.
 */
using TORRINOR.Mobile.Domain.Api.Models.Membership;
using TORRINOR.Mobile.Domain.Models.Membership;
using System.Collections.Generic;

namespace TORRINOR.Mobile.Domain.Services.Interfaces
{
    public interface IMembershipService
    {
        IList<MembershipModel> GetMemberships();
        MembershipModel GetDefaultMembership();

        void SetMemberships(IList<MembershipDTO> memberships);
        void SetMemberships(IList<MembershipModel> memberships);

        void Clear();
    }
}
