//------------------------------------------------------------------------------
// Client proxy for the Meetings service (_vti_bin/Meetings.asmx), SOAP 1.1 document/literal,
// in the form of a generated Web Reference, kept to the operations SharePoint.cs calls.
//------------------------------------------------------------------------------
namespace ObdaRa.Shared.SharePointServices.Meetings {
    using System.Xml;
    using System.Xml.Serialization;
    using System.Web.Services.Protocols;
    using static System.Web.Services.Description.SoapBindingUse;
    using static System.Web.Services.Protocols.SoapParameterStyle;

    [System.Diagnostics.DebuggerStepThrough]
    [System.ComponentModel.DesignerCategory("code")]
    [System.Web.Services.WebServiceBinding(Name = "MeetingsSoap", Namespace = Meetings.Ns)]
    public partial class Meetings : SoapHttpClientProtocol {
        /// <summary>
        /// The SOAPAction of each operation is this namespace plus the operation name, e.g.
        /// ".../soap/meetings/AddMeeting".
        /// </summary>
        internal const string Ns = "http://schemas.microsoft.com/sharepoint/soap/meetings/";

        public Meetings() {
            // The endpoint is read from settings at construction. Calls with no target argument
            // act on the workspace at Url.
            this.Url = global::ObdaRa.Shared.SharePointServices.Properties.Settings.Default.SharePointServices_Meetings_Meetings;
        }

        [SoapDocumentMethod(Ns + "AddMeeting", RequestNamespace = Ns, ResponseNamespace = Ns, Use = Literal, ParameterStyle = Wrapped)]
        public XmlNode AddMeeting(string organizerEmail, string uid, uint sequence, System.DateTime utcDateStamp, string title, string location, System.DateTime utcDateStart, System.DateTime utcDateEnd, bool nonGregorian) {
            // Nine values are bound by position. The DateTime values are not converted here:
            // XmlSerializer writes each one with the zone its Kind implies, so a Local value
            // carries an offset despite the parameter names.
            return (XmlNode)this.Invoke("AddMeeting", new object[] { organizerEmail, uid, sequence, utcDateStamp, title, location, utcDateStart, utcDateEnd, nonGregorian })[0];
        }

        [SoapDocumentMethod(Ns + "AddMeetingFromICal", RequestNamespace = Ns, ResponseNamespace = Ns, Use = Literal, ParameterStyle = Wrapped)]
        public XmlNode AddMeetingFromICal(string organizerEmail, string icalText) {
            // icalText is a string, so its calendar text is escaped into the body unchanged.
            return (XmlNode)this.Invoke("AddMeetingFromICal", new object[] { organizerEmail, icalText })[0];
        }

        [SoapDocumentMethod(Ns + "CreateWorkspace", RequestNamespace = Ns, ResponseNamespace = Ns, Use = Literal, ParameterStyle = Wrapped)]
        public XmlNode CreateWorkspace(string title, string templateName, uint lcid, TimeZoneInf timeZoneInformation) {
            // lcid goes as xs:unsignedInt. timeZoneInformation is written as nested elements built
            // from the TimeZoneInf fields.
            return (XmlNode)this.Invoke("CreateWorkspace", new object[] { title, templateName, lcid, timeZoneInformation })[0];
        }

        [SoapDocumentMethod(Ns + "DeleteWorkspace", RequestNamespace = Ns, ResponseNamespace = Ns, Use = Literal, ParameterStyle = Wrapped)]
        public void DeleteWorkspace() {
            // There are no arguments, so the workspace deleted is the one at Url. Nothing is
            // returned.
            this.Invoke("DeleteWorkspace", new object[0]);
        }

        [SoapDocumentMethod(Ns + "GetMeetingWorkspaces", RequestNamespace = Ns, ResponseNamespace = Ns, Use = Literal, ParameterStyle = Wrapped)]
        public XmlNode GetMeetingWorkspaces(bool recurring) {
            // recurring is written as xs:boolean. The reply is returned as an untyped XmlNode.
            return (XmlNode)this.Invoke("GetMeetingWorkspaces", new object[] { recurring })[0];
        }

        [SoapDocumentMethod(Ns + "GetMeetingsInformation", RequestNamespace = Ns, ResponseNamespace = Ns, Use = Literal, ParameterStyle = Wrapped)]
        public XmlNode GetMeetingsInformation(uint requestFlags, uint lcid) {
            // Both values are unsigned and passed through unchanged. Their meaning is left to the
            // service.
            return (XmlNode)this.Invoke("GetMeetingsInformation", new object[] { requestFlags, lcid })[0];
        }

        [SoapDocumentMethod(Ns + "RemoveMeeting", RequestNamespace = Ns, ResponseNamespace = Ns, Use = Literal, ParameterStyle = Wrapped)]
        public void RemoveMeeting(uint recurrenceId, string uid, uint sequence, System.DateTime utcDateStamp, bool cancelMeeting) {
            // Three uint values and a DateTime are sent in signature order. The call has no return
            // value, so only a fault signals failure.
            this.Invoke("RemoveMeeting", new object[] { recurrenceId, uid, sequence, utcDateStamp, cancelMeeting });
        }

        [SoapDocumentMethod(Ns + "RestoreMeeting", RequestNamespace = Ns, ResponseNamespace = Ns, Use = Literal, ParameterStyle = Wrapped)]
        public void RestoreMeeting(string uid) {
            // Only the uid string is sent.
            this.Invoke("RestoreMeeting", new object[] { uid });
        }

        [SoapDocumentMethod(Ns + "SetAttendeeResponse", RequestNamespace = Ns, ResponseNamespace = Ns, Use = Literal, ParameterStyle = Wrapped)]
        public void SetAttendeeResponse(string attendeeEmail, uint recurrenceId, string uid, uint sequence, System.DateTime utcDateTimeOrganizerCriticalChange, System.DateTime utcDateTimeAttendeeCriticalChange, AttendeeResponse response) {
            // response is written by enum member name, e.g. "responseAccepted". The two DateTime
            // values follow their Kind as in AddMeeting.
            this.Invoke("SetAttendeeResponse", new object[] { attendeeEmail, recurrenceId, uid, sequence, utcDateTimeOrganizerCriticalChange, utcDateTimeAttendeeCriticalChange, response });
        }

        [SoapDocumentMethod(Ns + "SetWorkspaceTitle", RequestNamespace = Ns, ResponseNamespace = Ns, Use = Literal, ParameterStyle = Wrapped)]
        public void SetWorkspaceTitle(string title) {
            // Only the title is sent. The workspace renamed is the one at Url.
            this.Invoke("SetWorkspaceTitle", new object[] { title });
        }

        [SoapDocumentMethod(Ns + "UpdateMeeting", RequestNamespace = Ns, ResponseNamespace = Ns, Use = Literal, ParameterStyle = Wrapped)]
        public void UpdateMeeting(string uid, uint sequence, System.DateTime utcDateStamp, string title, string location, System.DateTime utcDateStart, System.DateTime utcDateEnd, bool nonGregorian) {
            // Same fields as AddMeeting without the organizer. Nothing is returned.
            this.Invoke("UpdateMeeting", new object[] { uid, sequence, utcDateStamp, title, location, utcDateStart, utcDateEnd, nonGregorian });
        }

        [SoapDocumentMethod(Ns + "UpdateMeetingFromICal", RequestNamespace = Ns, ResponseNamespace = Ns, Use = Literal, ParameterStyle = Wrapped)]
        public XmlNode UpdateMeetingFromICal(string icalText, bool ignoreAttendees) {
            // ignoreAttendees is written as xs:boolean after the calendar text.
            return (XmlNode)this.Invoke("UpdateMeetingFromICal", new object[] { icalText, ignoreAttendees })[0];
        }
    }

    /// <summary>
    /// XmlSerializer writes these fields in declaration order, so reordering them changes the
    /// element order the service receives.
    /// </summary>
    [XmlType(Namespace = Meetings.Ns)]
    public class TimeZoneInf {
        /// <summary>
        /// Field names are the element names on the wire. The ints are signed, so negative values
        /// are allowed.
        /// </summary>
        public int bias;
        public SysTime standardDate;
        public int standardBias;
        public SysTime daylightDate;
        public int daylightBias;
    }

    [XmlType(Namespace = Meetings.Ns)]
    public class SysTime {
        /// <summary>
        /// Each part is a ushort from 0 to 65535. The fields are written in the order shown, with
        /// dayOfWeek before day.
        /// </summary>
        public ushort year;
        public ushort month;
        public ushort dayOfWeek;
        public ushort day;
        public ushort hour;
        public ushort minute;
        public ushort second;
        public ushort milliseconds;
    }

    /// <summary>
    /// The member names are the exact values sent, so renaming one changes what the service
    /// receives.
    /// </summary>
    [XmlType(Namespace = Meetings.Ns)]
    public enum AttendeeResponse {
        responseAccepted,
        responseTentative,
        responseDeclined,
    }
}
