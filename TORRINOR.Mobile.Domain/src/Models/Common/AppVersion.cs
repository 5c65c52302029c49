/*
 * A three-part Major.Minor.Patch version, parsed from a string or built from numbers. Equality
 * compares all three parts, and the hash combines the same three values, so equal versions hash
 * alike. The ordering operators compare Major, then Minor, then Patch, and return false when
 * either side is null. The >= and <= operators add equality on top of that ordering.
 */
using System;

namespace TORRINOR.Mobile.Domain.Models.Common
{
    public class AppVersion : IEquatable<AppVersion>
    {
        public int Major { get; }

        public int Minor { get; }

        public int Patch { get; }

        /// <summary>
        /// Null input, or input that does not split into exactly three dot-separated parts, leaves
        /// 0.0.0. Any part that fails int.TryParse stays 0, so "1.x.3" gives 1.0.3 and "1.2" gives
        /// 0.0.0.
        /// </summary>
        public AppVersion(string version)
        {
            if (version is null)
            {
                return;
            }

            var versionParts = version.Split('.');
            if (versionParts.Length != 3)
            {
                return;
            }

            if (int.TryParse(versionParts[0], out var major))
            {
                Major = major;
            }

            if (int.TryParse(versionParts[1], out var minor))
            {
                Minor = minor;
            }

            if (int.TryParse(versionParts[2], out var patch))
            {
                Patch = patch;
            }
        }

        public AppVersion(int major, int minor, int patch)
        {
            Major = major;
            Minor = minor;
            Patch = patch;
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as AppVersion);
        }

        public bool Equals(AppVersion other)
        {
            if (other is null)
            {
                return false;
            }

            if (ReferenceEquals(this, other))
            {
                return true;
            }

            // Requires the exact same runtime type, so a derived-class instance never equals a
            // plain AppVersion with the same numbers.
            if (GetType() != other.GetType())
            {
                return false;
            }

            return (Major == other.Major &&
                    Minor == other.Minor &&
                    Patch == other.Patch);
        }

        /// <summary>
        /// A null left side is handled here because calling Equals on it would throw; two nulls
        /// count as equal.
        /// </summary>
        public static bool operator ==(AppVersion lhs, AppVersion rhs)
        {
            if (lhs is null)
            {
                if (rhs is null)
                {
                    return true;
                }

                return false;
            }

            return (lhs.Equals(rhs));
        }

        public static bool operator !=(AppVersion lhs, AppVersion rhs)
        {
            return !(lhs == rhs);
        }

        public static bool operator >(AppVersion lhs, AppVersion rhs)
        {
            // A null on either side returns false, so null is neither greater nor less. The ==
            // used here is this class's own operator, which handles null.
            if (lhs == null || (AppVersion) rhs == null)
            {
                return false;
            }

            // The parts are compared as numbers, not text: 1.10.0 > 1.9.5 because the Majors tie
            // and Minor 10 exceeds 9.
            if (lhs.Major > rhs.Major)
            {
                return true;
            }

            if (lhs.Major < rhs.Major)
            {
                return false;
            }

            if (lhs.Minor > rhs.Minor)
            {
                return true;
            }

            if (lhs.Minor < rhs.Minor)
            {
                return false;
            }

            return lhs.Patch > rhs.Patch;
        }

        public static bool operator <(AppVersion lhs, AppVersion rhs)
        {
            if (lhs == null || (AppVersion) rhs == null)
            {
                return false;
            }

            if (lhs.Major < rhs.Major)
            {
                return true;
            }

            if (lhs.Major > rhs.Major)
            {
                return false;
            }

            if (lhs.Minor < rhs.Minor)
            {
                return true;
            }

            if (lhs.Minor > rhs.Minor)
            {
                return false;
            }

            return lhs.Patch < rhs.Patch;
        }

        public static bool operator >=(AppVersion lhs, AppVersion rhs)
        {
            // With both sides null, > is false but == is true, so null >= null returns true.
            return (lhs > rhs || lhs == rhs);
        }

        public static bool operator <=(AppVersion lhs, AppVersion rhs)
        {
            return (lhs < rhs || lhs == rhs);
        }

        public override int GetHashCode()
        {
            var hash = -639545495;
            hash = hash * -1521134295 + Major.GetHashCode();
            hash = hash * -1521134295 + Minor.GetHashCode();
            hash = hash * -1521134295 + Patch.GetHashCode();
            return hash;
        }

        public override string ToString()
        {
            return $"{Major}.{Minor}.{Patch}";
        }
    }
}
