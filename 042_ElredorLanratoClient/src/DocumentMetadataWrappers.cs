using System.Linq;
using System.Xml.Linq;
using Elredor.NavegaDoc.Data;

namespace Elredor.LanratoClient
{
    /// <summary>
    /// The hash block of a document as the repository returns it (GetDocumentHash):
    /// &lt;DOCUMENTHASH&gt;&lt;DOCUMENT/&gt;&lt;HASH/&gt;&lt;IMAGES&gt;&lt;IMAGEHASH&gt;&lt;IMAGE/&gt;&lt;HASH/&gt;&lt;/IMAGEHASH&gt;&lt;/IMAGES&gt;&lt;/DOCUMENTHASH&gt;.
    /// </summary>
    public static class DocumentMetadataWraper
    {
        public static string GetDocumentHash(XElement metadata)
        {
            XElement hash = metadata == null ? null : metadata.Element("HASH");
            return hash == null ? string.Empty : hash.Value;
        }

        public static string GetPageImageHash(XElement metadata, string page_guid)
        {
            XElement image = metadata == null || metadata.Element("IMAGES") == null ? null
                : metadata.Element("IMAGES").Elements("IMAGEHASH").FirstOrDefault(i => (string)i.Element("IMAGE") == page_guid);
            return image == null || image.Element("HASH") == null ? string.Empty : image.Element("HASH").Value;
        }
    }

    /// <summary>
    /// A company is a document of type Company: its guid is the company's.
    /// </summary>
    public static class DocumentCompanyWrapper
    {
        public static string GetCompanyGuid(XElement company)
        {
            return DocumentWraper.GetGuid(company);
        }
    }

    /// <summary>
    /// A period is a document of type Period inside its company.
    /// </summary>
    public static class DocumentPeriodWrapper
    {
        public static string GetCompanyGuid(XElement period)
        {
            return DocumentWraper.GetGUIDCompany(period);
        }

        public static string GetPeriodGuid(XElement period)
        {
            return DocumentWraper.GetGuid(period);
        }
    }
}
