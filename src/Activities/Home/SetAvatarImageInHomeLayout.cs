using Android.Widget;

namespace MyPath.Activities.Home
{
    /// <summary>
    /// Shows the profile's avatar, "a1" to "a21" as Signup_Activity saves it, in the toolbar and in
    /// the drawer header.
    /// </summary>
    public class SetAvatarImageInHomeLayout
    {
        static readonly int[] Avatars =
        {
            Resource.Mipmap.avatar1, Resource.Mipmap.avatar2, Resource.Mipmap.avatar3, Resource.Mipmap.avatar4,
            Resource.Mipmap.avatar5, Resource.Mipmap.avatar6, Resource.Mipmap.avatar7, Resource.Mipmap.avatar8,
            Resource.Mipmap.avatar9, Resource.Mipmap.avatar10, Resource.Mipmap.avatar11, Resource.Mipmap.avatar12,
            Resource.Mipmap.avatar13, Resource.Mipmap.avatar14, Resource.Mipmap.avatar15, Resource.Mipmap.avatar16,
            Resource.Mipmap.avatar17, Resource.Mipmap.avatar18, Resource.Mipmap.avatar19, Resource.Mipmap.avatar20,
            Resource.Mipmap.avatar21,
        };

        public void SetImage(ImageView toolbarAvatar, ImageView drawerAvatar, string avatarname)
        {
            // An unknown key keeps the layout's own image, as Signup_Activity's preview does.
            if (avatarname == null || !int.TryParse(avatarname.TrimStart('a'), out int n) || n < 1 || n > Avatars.Length)
                return;
            toolbarAvatar.SetImageResource(Avatars[n - 1]);
            drawerAvatar.SetImageResource(Avatars[n - 1]);
        }
    }
}
