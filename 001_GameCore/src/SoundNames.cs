/*
 * The class whose const strings the inspector's ConstStringPicker offers for a sound name; nothing
 * reads them at run time, so it holds none.
 */
public static class SoundNames
{
    public static class Sounds
    {
    }
}
