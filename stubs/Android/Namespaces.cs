// Stand-ins for namespaces the app names in `using` lines but takes nothing from (Android.Database,
// Android.Provider, Android.Views.Accessibility, Android.Support.V7.View,
// Android.Support.V7.Widget.Helper, Plugin.Permissions.Abstractions, FFImageLoading.Views and
// FFImageLoading.Views.Builder): each holds one internal marker so the `using` resolves.
namespace Android.Database { static class NamespaceMarker { } }
namespace Android.Provider { static class NamespaceMarker { } }
namespace Android.Views.Accessibility { static class NamespaceMarker { } }
namespace Android.Support.V7.View { static class NamespaceMarker { } }
namespace Android.Support.V7.Widget.Helper { static class NamespaceMarker { } }
namespace Plugin.Permissions.Abstractions { static class NamespaceMarker { } }
namespace FFImageLoading.Views { static class NamespaceMarker { } }
namespace FFImageLoading.Views.Builder { static class NamespaceMarker { } }
