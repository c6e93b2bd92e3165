// Stand-in for the Android permissions plug-in (no Android here): the permission names the game refers to; nothing asks
// for a permission, so every permission counts as granted.
public static class PermissionsManager
{
    public enum AndroidPermission
    {
        WRITE_EXTERNAL_STORAGE,
        READ_PHONE_STATE,
    }
}
