//------------------------------------------------------------------------------
// Client proxy for the list data retrieval service (_vti_bin/DspSts.asmx), SOAP 1.1
// document/literal with bare parameters and the dsp:versions and dsp:request headers,
// in the form of a generated Web Reference, kept to the operation SharePoint.cs calls.
//------------------------------------------------------------------------------
namespace ObdaRa.Shared.SharePointServices.ListDataRetrieval {
    using System.Xml;
    using System.Xml.Serialization;
    using System.Web.Services.Protocols;
    using static System.Web.Services.Description.SoapBindingUse;
    using static System.Web.Services.Protocols.SoapParameterStyle;

    [System.Diagnostics.DebuggerStepThrough]
    [System.ComponentModel.DesignerCategory("code")]
    [System.Web.Services.WebServiceBinding(Name = "StsAdapterSoap", Namespace = StsAdapter.Ns)]
    public partial class StsAdapter : SoapHttpClientProtocol {
        /// <summary>
        /// This namespace has no trailing slash, so the action string adds "/queryRequest", giving
        /// ".../sharepoint/dsp/queryRequest". The same value qualifies both headers and every type
        /// below.
        /// </summary>
        internal const string Ns = "http://schemas.microsoft.com/sharepoint/dsp";

        /// <summary>
        /// Sent as the dsp:versions SOAP header with Query and must be set before the call. The
        /// SoapHeader attribute names this field by string, so renaming it breaks the binding.
        /// </summary>
        public Versions versions;

        /// <summary>
        /// Sent as the dsp:request header and must also be set before Query. It is referenced by
        /// name like versions.
        /// </summary>
        public RequestHeader request;

        /// <summary>
        /// The endpoint is read from settings at construction and can be replaced through Url.
        /// </summary>
        public StsAdapter() {
            this.Url = global::ObdaRa.Shared.SharePointServices.Properties.Settings.Default.SharePointServices_ListDataRetrieval_StsAdapter;
        }

        [SoapHeader("versions")]
        [SoapHeader("request")]
        [SoapDocumentMethod(Ns + "/queryRequest", Use = Literal, ParameterStyle = Bare)]
        [return: XmlElement("queryResponse", Namespace = Ns)]
        public XmlNode Query([XmlElement(Namespace = Ns)] QueryRequest queryRequest) {
            return (XmlNode)this.Invoke("Query", new object[] { queryRequest })[0];
        }
    }

    [XmlType(Namespace = StsAdapter.Ns)]
    [XmlRoot("versions", Namespace = StsAdapter.Ns, IsNullable = false)]
    public class Versions : SoapHeader {
        /// <summary>
        /// Each string becomes a separate "version" element directly inside the header.
        /// </summary>
        [XmlElement("version")]
        public string[] version;
    }

    [XmlType(Namespace = StsAdapter.Ns)]
    [XmlRoot("request", Namespace = StsAdapter.Ns, IsNullable = false)]
    public class RequestHeader : SoapHeader {
        /// <summary>
        /// Enum fields marked as attributes are written by member name, e.g. document="content"
        /// method="query". The lowercase names are therefore the wire values and must not be
        /// renamed.
        /// </summary>
        [XmlAttribute]
        public DocumentType document;
        [XmlAttribute]
        public MethodType method;
    }

    [XmlType(Namespace = StsAdapter.Ns)]
    public enum DocumentType {
        content,
        system,
    }

    [XmlType(Namespace = StsAdapter.Ns)]
    public enum MethodType {
        query,
    }

    [XmlType(Namespace = StsAdapter.Ns)]
    public class QueryRequest {
        /// <summary>
        /// Serialized as the dsQuery child of the request body.
        /// </summary>
        public DSQuery dsQuery;
    }

    [XmlType(Namespace = StsAdapter.Ns)]
    public class DSQuery {
        public DspQuery Query;
        /// <summary>
        /// select goes out as an attribute of dsQuery, not as a child element.
        /// </summary>
        [XmlAttribute]
        public string select;
    }

    [XmlType(Namespace = StsAdapter.Ns)]
    public class DspQuery {
        /// <summary>
        /// Where is raw XML written unchanged inside Query, so the caller builds the whole filter
        /// markup.
        /// </summary>
        public XmlNode Where;
    }
}
