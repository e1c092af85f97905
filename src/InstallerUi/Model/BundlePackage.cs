/*
 * Reads one package's properties from a WixPackageProperties element of the bundle data XML. The
 * size becomes zero when it is missing or not a number. Compressed and Vital are true only for the
 * exact value yes. Name and Description become null when their attributes are absent.
 */
using System.Xml.Linq;

namespace InstallerUI.Model
{
    public class BundlePackage
    {
        public string Name { get; set; }
        public long PackageSize { get; set; } = 0;
        public bool Compressed { get; set; } = false;
        public bool Vital { get; set; } = true;
        public string Description { get; set; } = "";

        private XElement x;

        public BundlePackage(XElement x)
        {
            this.x = x;
            Name = x.Attribute("Package")?.Value;
            var sizeAttr = x.Attribute("DownloadSize");
            if (sizeAttr != null)
            {
                long size;
                if (long.TryParse(sizeAttr.Value, out size))
                    PackageSize = size;
            }

            {
                var compressedAttr = x.Attribute("Compressed");
                if (compressedAttr != null)
                    Compressed = compressedAttr.Value == "yes";
            }
            Vital = x.Attribute("Vital")?.Value == "yes";
            Description = x.Attribute("Description")?.Value;
        }
    }
}
