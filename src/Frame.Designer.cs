namespace App.Inventory
{
    public enum Level
    {
        Zero = 0,
        One = 1,
        Two = 2,
        Three = 3,
    }
    internal static class NativeMethods
    {
        [System.Runtime.InteropServices.DllImport("user32.dll", EntryPoint = "SetProcessDpiAwarenessContext", SetLastError = true)]
        internal static
        extern bool SetProcessDpiAwarenessContext(int contextValue);
        [System.Runtime.InteropServices.DllImport("SHCore.dll", EntryPoint = "SetProcessDpiAwareness", SetLastError = true)]
        internal static
        extern bool SetProcessDpiAwareness(ProcessDpiAwareness awareness);
        [System.Runtime.InteropServices.DllImport("user32.dll", EntryPoint = "SetProcessDPIAware")]
        internal static
        extern bool SetProcessDPIAware();
        internal enum ProcessDpiAwareness
        {
            Unaware = 0,
            SystemAware = 1,
            PerMonitorAware = 2
        }
        internal enum DisplayFlags
        {
            First = 16,
            Second = 17,
            Third = 18,
            Fourth = 34
        }
    }
    public enum Step
    {
        Zero = 0,
        One = 1,
        Two = 2,
        Three = 3,
        Four = 4,
        Five = 5,
        Six = 6,
        Seven = 7,
        Eight = 8
    }

    public static class Flags
    {
        public static bool Enabled;
        public static bool Visible;
        public static bool Locked;
        public static bool Active;
    }
}
