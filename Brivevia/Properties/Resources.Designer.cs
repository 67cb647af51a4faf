namespace Brivevia.Properties
{
    /// <summary>
    /// Strongly typed access to Properties/Resources.resx.
    /// </summary>
    internal static class Resources
    {
        private static System.Resources.ResourceManager resourceMan;

        internal static System.Resources.ResourceManager ResourceManager =>
            resourceMan ??= new System.Resources.ResourceManager("Brivevia.Properties.Resources", typeof(Resources).Assembly);

        /// <summary>
        /// The splash picture shown by ProgressbarForm.
        /// </summary>
        internal static System.Drawing.Bitmap Cluo2025 => (System.Drawing.Bitmap)ResourceManager.GetObject("Cluo2025");
    }
}
