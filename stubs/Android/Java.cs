// Stand-in for Xamarin.Android's Java bridge: the members this project calls.
namespace Java.Lang
{
    /// <summary>A Java object's wrapper; Equals(Object) compares the Java objects.</summary>
    public class Object
    {
        public virtual bool Equals(Object obj)
        {
            return ReferenceEquals(this, obj);
        }
    }
}

namespace Android.Runtime
{
    /// <summary>Syncs a library's resource ids with the app's; nothing to do off a device.</summary>
    public static class ResourceIdManager
    {
        public static void UpdateIdValues()
        {
        }
    }
}
