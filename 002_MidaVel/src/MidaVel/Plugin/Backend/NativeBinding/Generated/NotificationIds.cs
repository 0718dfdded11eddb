/*
 * The class whose const strings the inspector's ConstStringPicker offers for a notification name;
 * nothing reads them at run time, so it holds none.
 */
namespace MidaVel.Plugin.Backend.NativeBinding.Generated
{
    public static class NotificationIds
    {
    }
}
