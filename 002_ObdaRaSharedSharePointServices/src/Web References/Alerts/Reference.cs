//------------------------------------------------------------------------------
// Client proxy for the Alerts service (_vti_bin/Alerts.asmx), SOAP 1.1 document/literal,
// in the form of a generated Web Reference, kept to the operations SharePoint.cs calls.
//------------------------------------------------------------------------------
namespace ObdaRa.Shared.SharePointServices.Alerts {
    using System.Xml.Serialization;
    using System.Web.Services.Protocols;
    using static System.Web.Services.Description.SoapBindingUse;
    using static System.Web.Services.Protocols.SoapParameterStyle;

    [System.Diagnostics.DebuggerStepThrough]
    [System.ComponentModel.DesignerCategory("code")]
    [System.Web.Services.WebServiceBinding(Name = "AlertsSoap", Namespace = Alerts.Ns)]
    public partial class Alerts : SoapHttpClientProtocol {
        /// <summary>
        /// Differs from the shared soap namespace of the Lists, Forms and Administration proxies.
        /// The data types below carry the same value, so their elements are read in this namespace
        /// and not in the default one.
        /// </summary>
        internal const string Ns = "http://schemas.microsoft.com/sharepoint/soap/2002/1/alerts/";

        public Alerts() {
            this.Url = global::ObdaRa.Shared.SharePointServices.Properties.Settings.Default.SharePointServices_Alerts_Alerts;
        }

        [SoapDocumentMethod(Ns + "GetAlerts", RequestNamespace = Ns, ResponseNamespace = Ns, Use = Literal, ParameterStyle = Wrapped)]
        public AlertInfo GetAlerts() {
            // No arguments are sent. The reply element is deserialized into one AlertInfo object,
            // and element 0 holds it.
            return (AlertInfo)this.Invoke("GetAlerts", new object[0])[0];
        }

        [SoapDocumentMethod(Ns + "DeleteAlerts", RequestNamespace = Ns, ResponseNamespace = Ns, Use = Literal, ParameterStyle = Wrapped)]
        public DeleteFailure[] DeleteAlerts(string[] IDs) {
            // The IDs go out as one element with a string child per ID. The reply is read as an
            // array of DeleteFailure, each pairing an ID with an Error text.
            return (DeleteFailure[])this.Invoke("DeleteAlerts", new object[] { IDs })[0];
        }
    }

    /// <summary>
    /// Each public field maps to a child element of the same name, so renaming a field stops it
    /// from being filled from the reply. Elements absent from the reply leave their fields null.
    /// </summary>
    [XmlType(Namespace = "http://schemas.microsoft.com/sharepoint/soap/2002/1/alerts/")]
    public class AlertInfo {
        public string CurrentUser;
        public string AlertServerName;
        public string AlertServerUrl;
        public string AlertServerType;
        public string AlertsManagementUrl;
        public string AlertWebTitle;
        public string NewAlertUrl;
        public string AlertWebId;
        /// <summary>
        /// Read from an "Alerts" element whose items are named after the Alert type, so renaming
        /// the class changes the item name it expects.
        /// </summary>
        public Alert[] Alerts;
    }

    [XmlType(Namespace = Alerts.Ns)]
    public class Alert {
        public string Id;
        public string Title;
        /// <summary>
        /// Text in the reply that is not a valid xs:boolean makes deserialization throw instead of
        /// leaving false.
        /// </summary>
        public bool Active;
        public string EventType;
        public string AlertForTitle;
        public string AlertForUrl;
        public string EditAlertUrl;
    }

    [XmlType(Namespace = Alerts.Ns)]
    public class DeleteFailure {
        public string ID;
        public string Error;
    }
}
