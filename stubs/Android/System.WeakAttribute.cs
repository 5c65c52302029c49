// Stand-in for Mono's System.WeakAttribute (Xamarin's corlib marks a field held weakly with it):
// here the field is an ordinary field.
namespace System
{
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class WeakAttribute : Attribute
    {
    }
}
