/*
 * The class whose const strings the inspector's ConstStringPicker offers for an animation path;
 * nothing reads them at run time, so it holds none.
 */
public static class AnimationLibrary
{
}
