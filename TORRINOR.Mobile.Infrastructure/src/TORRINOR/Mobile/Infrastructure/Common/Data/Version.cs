/*
 * Parses strings of the form major.minor.revision.build into a value that can be compared. It
 * keeps the whole input as Full and the prefix consumed while reading the first three numbers as
 * Visual. Parse returns Undefined, the default value, for blank input or when any of the four
 * numbers fails to parse. Ordering compares the four numbers in turn, except that a version whose
 * packed value is zero or less always ranks below the receiver. Equality and hashing look only at
 * the four numbers, so strings written differently can compare equal.
 */
using System;
using System.Linq;
using System.Text;

using Newtonsoft.Json;

namespace TORRINOR.Mobile.Infrastructure.Common.Data
{
  [JsonObject]
  public struct Version : IComparable<Version>
  {
    #region Data

    /// <summary>
    /// The default struct value, with all numbers zero and both strings null.
    /// </summary>
    public static Version Undefined = new Version();

    public string Visual { get; private set; }

    public string Full { get; private set; }

    public int Major { get; private set; }

    public int Minor { get; private set; }

    public int Revision { get; private set; }

    public int Build { get; private set; }

    public bool IsUndefined { get { return this == Version.Undefined; } }

    #endregion

    #region Methods

    public static Version Parse(string source)
    {
      if (string.IsNullOrWhiteSpace(source)) { return Version.Undefined; }

      var stopchars = ".()".ToCharArray();
      var index = 0;
      var major = default(int);

      // Trim lets spaces surround a number; a letter or an empty piece makes TryParse fail and
      // returns Undefined.
      if (!int.TryParse(ReadToStopChar(source, stopchars, ref index).Trim(), out major)) { return Version.Undefined; }

      var minor = default(int);
      if (!int.TryParse(ReadToStopChar(source, stopchars, ref index).Trim(), out minor)) { return Version.Undefined; }

      var revision = default(int);
      if (!int.TryParse(ReadToStopChar(source, stopchars, ref index).Trim(), out revision)) { return Version.Undefined; }

      // index now points just past the separator that ended the revision.
      var visual = source.Substring(0, index);

      var build = default(int);
      // Any text after the build number is ignored, so "1.2.3.4.5" gives build 4.
      if (!int.TryParse(ReadToStopChar(source, stopchars, ref index).Trim(), out build)) { return Version.Undefined; }

      var version = new Version() { Full = source, Visual = visual, Major = major, Minor = minor, Revision = revision, Build = build };

      return version;
    }

    private static string ReadToStopChar(string source, char[] stopchars, ref int index)
    {
      var builder = new StringBuilder();
      // Runs of separators before a number are skipped because a stop char only ends the read once
      // something has been collected, so "1..2" reads 1 and then 2.
      for (; index < source.Length; )
      {
        // index is incremented before the test, so the stop char that ends a number is consumed
        // with it.
        var c = source[index++];
        if (stopchars.Any(item => item == c)) { if (builder.Length > 0) { break; } }
        else
        {
          builder.Append(c);
        }
      }

      return builder.ToString();
    }
    #endregion

    #region IComparable impl.

    /// <summary>
    /// Any version whose packed value is zero or less, Undefined included, counts as smaller than
    /// this one, even when this one is also Undefined. Others compare part by part, so a build of
    /// 65536 or more does not spill into the revision.
    /// </summary>
    public int CompareTo(Version version)
    {
      // All-zero parts pack to 0, and any negative part, which int.TryParse accepts, sign-extends
      // through the OR so the packed value goes negative.
      var other = (long)version;
      if (other <= 0) { return 1; }

      return (Major, Minor, Revision, Build).CompareTo((version.Major, version.Minor, version.Revision, version.Build));
    }

    #endregion

    #region Operators

    /// <summary>
    /// The &gt; and &lt; operators test for exactly 1 and -1. int.CompareTo returns only -1, 0 or
    /// 1, so these tests hold.
    /// </summary>
    public static bool operator >(Version v1, Version v2) { return v1.CompareTo(v2) == 1; }

    public static bool operator <(Version v1, Version v2) { return v1.CompareTo(v2) == -1; }

    public static bool operator >=(Version v1, Version v2) { return v1.CompareTo(v2) >= 0; }

    public static bool operator <=(Version v1, Version v2) { return v1.CompareTo(v2) <= 0; }

    public static bool operator ==(Version v1, Version v2) { return (v1.Major, v1.Minor, v1.Revision, v1.Build) == (v2.Major, v2.Minor, v2.Revision, v2.Build); }

    public static bool operator !=(Version v1, Version v2) { return !(v1 == v2); }

    public static explicit operator long(Version v) { return (((long)v.Major) << 48) | (((long)v.Minor) << 32) | (((long)v.Revision) << 16) | ((long)v.Build); }

    #endregion

    #region Object impl.

    /// <summary>
    /// Any other object, including null, compares unequal through ValueType.Equals.
    /// </summary>
    public override bool Equals(object obj) { return obj is Version ? this == (Version)obj : base.Equals(obj); }

    /// <summary>
    /// Hashes the packed value: equal versions pack alike.
    /// </summary>
    public override int GetHashCode() { return ((long)this).GetHashCode(); }

    /// <summary>
    /// Returns the original input, which is null for Undefined.
    /// </summary>
    public override string ToString() { return this.Full; }

    #endregion
  }
}
