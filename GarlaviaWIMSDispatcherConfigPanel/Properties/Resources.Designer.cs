namespace GarlaviaWIMSDispatcherConfigPanel.Properties
{
    /// <summary>
    /// A strongly-typed resource class, for looking up images of the panel.
    /// </summary>
    internal class Resources
    {
        private static global::System.Resources.ResourceManager resourceMan;

        /// <summary>
        /// Returns the cached ResourceManager instance used by this class.
        /// </summary>
        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (object.ReferenceEquals(resourceMan, null))
                {
                    resourceMan = new global::System.Resources.ResourceManager("GarlaviaWIMSDispatcherConfigPanel.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }

        /// <summary>
        /// Looks up the image of the Help buttons.
        /// </summary>
        internal static global::System.Drawing.Bitmap helpTrans
        {
            get
            {
                return (global::System.Drawing.Bitmap)ResourceManager.GetObject("helpTrans");
            }
        }
    }
}
