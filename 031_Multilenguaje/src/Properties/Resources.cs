namespace Multilenguaje.Properties
{
    using System.Resources;

    /// <summary>
    /// Typed access to Resources.resx, whose string entries are named by culture (es_ES) and hold
    /// one key&lt;TAB&gt;text line per translation.
    /// </summary>
    internal class Resources
    {
        private static ResourceManager resourceMan;

        internal static ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                    resourceMan = new ResourceManager("Multilenguaje.Properties.Resources", typeof(Resources).Assembly);
                return resourceMan;
            }
        }
    }
}
