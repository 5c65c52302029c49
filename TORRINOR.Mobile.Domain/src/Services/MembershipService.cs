/*
 * Holds the signed-in user's memberships in a local repository and serves them to the app. One
 * lock serializes all repository access, and reads return a copied list so callers can enumerate
 * it without holding the lock. Memberships arrive either as API DTOs or as ready-made models. The
 * DTOs are converted to models that are given the image store info service. Both paths end in a
 * full replace of the stored set.
 */
using TORRINOR.Mobile.Domain.Api.Models.Membership;
using TORRINOR.Mobile.Domain.DataAccess.Repositories.Interfaces;
using TORRINOR.Mobile.Domain.Models.Membership;
using TORRINOR.Mobile.Domain.Services.Interfaces;
using System.Collections.Generic;
using System.Linq;

namespace TORRINOR.Mobile.Domain.Services
{
    public class MembershipService : IMembershipService
    {
        private readonly object _dataLock = new object();

        private readonly IUserService _userService;
        private readonly IMembershipRepository _membershipRepository;
        private readonly IImageStoreInfoService _imageStoreInfoService;

        public MembershipService(
            IUserService userService,
            IMembershipRepository membershipRepository,
            IImageStoreInfoService imageStoreInfoService)
        {
            _userService = userService;
            _membershipRepository = membershipRepository;
            _imageStoreInfoService = imageStoreInfoService;
        }

        public IList<MembershipModel> GetMemberships()
        {
            if (!_userService.IsAuthenticated)
            {
                // When signed out, this yields a new empty list rather than null, even if the
                // repository still holds memberships.
                return new List<MembershipModel>();
            }

            lock (_dataLock)
            {
                return _membershipRepository.Items().ToList();
            }
        }

        public MembershipModel GetDefaultMembership()
        {
            // Returns null when no membership is flagged as default. When several are flagged, the
            // first in repository order wins.
            return GetMemberships().FirstOrDefault(m => m.IsDefault);
        }

        public void SetMemberships(IList<MembershipDTO> memberships)
        {
            // A null DTO list is ignored and leaves the stored memberships as they were. Passing
            // null to the model overload instead clears them.
            if (memberships != null)
            {
                SetMemberships(
                    memberships.Select(x => new MembershipModel(x, _imageStoreInfoService))
                               .ToList());
            }
        }

        public void SetMemberships(IList<MembershipModel> memberships)
        {
            lock (_dataLock)
            {
                // Clear and Add run under one lock, so a reader never sees a half-replaced set.
                this._membershipRepository.Clear();
                if (memberships != null)
                {
                    this._membershipRepository.Add(memberships);
                }
            }
        }

        public void Clear()
        {
            lock (_dataLock)
            {
                this._membershipRepository.Clear();
            }
        }
    }
}
