//------------------------------------------------------------------------------
// Client proxy for the Sites service (_vti_bin/Sites.asmx), SOAP 1.1 document/literal,
// in the form of a generated Web Reference, kept to the operations SharePoint.cs calls.
//------------------------------------------------------------------------------
namespace ObdaRa.Shared.SharePointServices.Sites {
    using System.Xml.Serialization;
    using System.Web.Services.Protocols;
    using static System.Web.Services.Description.SoapBindingUse;
    using static System.Web.Services.Protocols.SoapParameterStyle;

    [System.Diagnostics.DebuggerStepThrough]
    [System.ComponentModel.DesignerCategory("code")]
    [System.Web.Services.WebServiceBinding(Name = "SitesSoap", Namespace = Sites.Ns)]
    public partial class Sites : SoapHttpClientProtocol {
        /// <summary>
        /// This is the same namespace string that SiteData, Versions and Views use.
        /// </summary>
        internal const string Ns = "http://schemas.microsoft.com/sharepoint/soap/";

        public Sites() {
            this.Url = global::ObdaRa.Shared.SharePointServices.Properties.Settings.Default.SharePointServices_Sites_Sites;
        }

        /// <summary>
        /// The argument goes out as an element named LCID, after the parameter.
        /// </summary>
        [SoapDocumentMethod(Ns + "GetSiteTemplates", RequestNamespace = Ns, ResponseNamespace = Ns, Use = Literal, ParameterStyle = Wrapped)]
        public uint GetSiteTemplates(uint LCID, [XmlArrayItem(IsNullable = false)] out Template[] TemplateList) {
            object[] results = this.Invoke("GetSiteTemplates", new object[] { LCID });
            // Index 1 holds the template array and index 0 the uint return value. Because of the
            // XmlArrayItem setting, array items are expected as non-nil Template elements.
            TemplateList = (Template[])results[1];
            return (uint)results[0];
        }
    }

    [XmlType(Namespace = Sites.Ns)]
    public class Template {
        /// <summary>
        /// Every field is read from an attribute of the Template element rather than from a child
        /// element. An absent attribute leaves the field at 0, null or false.
        /// </summary>
        [XmlAttribute] public int ID;
        [XmlAttribute] public string Title;
        [XmlAttribute] public string Name;
        [XmlAttribute] public bool IsUnique;
        [XmlAttribute] public bool IsHidden;
        [XmlAttribute] public string Description;
        [XmlAttribute] public string ImageUrl;
        [XmlAttribute] public bool IsCustom;
    }
}
