// Stand-in for AppLauncher (opens other apps on the phone): opening the gallery does nothing here.
public static class AppLauncher
{
    public static class AndroidAppLauncher
    {
        public static void LaunchGallery() { }
    }
}
