namespace Elletro.Properties
{
    [global::System.CodeDom.Compiler.GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0"), global::System.Diagnostics.DebuggerNonUserCode, global::System.Runtime.CompilerServices.CompilerGenerated]
    internal class Resources
    {
        private static global::System.Resources.ResourceManager resourceMan;
        private static global::System.Globalization.CultureInfo resourceCulture;

        internal Resources()
        {
        }

        [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                {
                    resourceMan = new global::System.Resources.ResourceManager("Elletro.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }

        [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture
        {
            get { return resourceCulture; }
            set { resourceCulture = value; }
        }

        internal static global::System.Drawing.Bitmap briredex
        {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("briredex", resourceCulture); }
        }

        internal static global::System.Drawing.Bitmap briredex2
        {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("briredex2", resourceCulture); }
        }

        internal static global::System.Drawing.Bitmap line
        {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("line", resourceCulture); }
        }

        internal static global::System.Drawing.Bitmap logo
        {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("logo", resourceCulture); }
        }

        internal static global::System.Drawing.Bitmap modifyBrace
        {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("modifyBrace", resourceCulture); }
        }

        internal static global::System.Drawing.Bitmap rectangle
        {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("rectangle", resourceCulture); }
        }
    }
}
