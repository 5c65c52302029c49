// Stand-in for Android.Util: the layout attributes a view is inflated with, display metrics of a
// plain phone screen, and the small containers views save their state in.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Android.Runtime;

namespace Android.Util
{
    public interface IAttributeSet : IJavaObject
    {
        string GetAttributeValue(string namespaceUri, string name);
    }

    /// <summary>The XML attributes of one layout element.</summary>
    sealed class AttributeSet : Java.Lang.Object, IAttributeSet
    {
        readonly XElement element;

        public AttributeSet(XElement element) { this.element = element; }

        public string GetAttributeValue(string namespaceUri, string name) =>
            (string)element.Attributes().FirstOrDefault(a => a.Name.LocalName == name && (namespaceUri == null || a.Name.NamespaceName == namespaceUri));
    }

    public class DisplayMetrics : Java.Lang.Object
    {
        public float Density { get; set; } = 2;
        public int HeightPixels { get; set; } = 1920;
    }

    public class TypedValue : Java.Lang.Object
    {
        public int ResourceId { get; set; }
        public int Data { get; set; }

        public static float ApplyDimension(ComplexUnitType unit, float value, DisplayMetrics metrics) => unit == ComplexUnitType.Px ? value : value * metrics.Density;
    }

    public enum ComplexUnitType
    {
        Px = 0,
        Dip = 1,
    }

    public class SparseArray : Java.Lang.Object
    {
    }
}
