namespace ObdaRa.Shared.License.Authorization.Frontend.Resources {
    /// <summary>
    ///   Classe di risorse fortemente tipizzata per la ricerca di stringhe localizzate e così via.
    /// </summary>
    // Questa classe è stata generata automaticamente dalla classe StronglyTypedResourceBuilder.
    // tramite uno strumento quale ResGen o Visual Studio.
    // Per aggiungere o rimuovere un membro, modificare il file con estensione ResX ed eseguire di nuovo ResGen
    // con l'opzione /str oppure ricompilare il progetto VS.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class RegistrationResources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal RegistrationResources() {
        }
        
        /// <summary>
        ///   Restituisce l'istanza di ResourceManager nella cache utilizzata da questa classe.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("ObdaRa.Shared.License.Authorization.Frontend.Resources.RegistrationResources", typeof(RegistrationResources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Esegue l'override della proprietà CurrentUICulture del thread corrente per tutte le
        ///   ricerche di risorse eseguite utilizzando questa classe di risorse fortemente tipizzata.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Verifica.
        /// </summary>
        public static string ButtonCheckConfirmation {
            get {
                return ResourceManager.GetString("ButtonCheckConfirmation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Registra.
        /// </summary>
        public static string ButtonRegister {
            get {
                return ResourceManager.GetString("ButtonRegister", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Città:.
        /// </summary>
        public static string LabelCity {
            get {
                return ResourceManager.GetString("LabelCity", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Nome Azienda/Ente:.
        /// </summary>
        public static string LabelCompany {
            get {
                return ResourceManager.GetString("LabelCompany", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Nazione:.
        /// </summary>
        public static string LabelCountry {
            get {
                return ResourceManager.GetString("LabelCountry", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Dipartimento:.
        /// </summary>
        public static string LabelDepartment {
            get {
                return ResourceManager.GetString("LabelDepartment", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Indirizzo E-Mail:.
        /// </summary>
        public static string LabelEMail {
            get {
                return ResourceManager.GetString("LabelEMail", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Ricorda che la tua mail sarà utilizzata
        ///come:
        ///- Nome Utente quando utilizzerai il servizio on-line
        ///- Nome utente da inserire nell&apos;applicativo.
        /// </summary>
        public static string LabelEMailNoteCorrectness {
            get {
                return ResourceManager.GetString("LabelEMailNoteCorrectness", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Nome:.
        /// </summary>
        public static string LabelFirstName {
            get {
                return ResourceManager.GetString("LabelFirstName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Effettua la registrazione inserendo i dati riportati qui sotto. Una mail di conferma ti sarà inviata all&apos;indirizzo specificato, prima di poter usufruire del codice di attivazione on-line.
        /// </summary>
        public static string LabelFmtRegisterPrompt {
            get {
                return ResourceManager.GetString("LabelFmtRegisterPrompt", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Cognome:.
        /// </summary>
        public static string LabelLastName {
            get {
                return ResourceManager.GetString("LabelLastName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Riporta eventuali ulteriori informazioni con cui possiamo aiutarti:.
        /// </summary>
        public static string LabelNotes {
            get {
                return ResourceManager.GetString("LabelNotes", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Verifica nuovamente.
        /// </summary>
        public static string LinkLabelErrorCheckConfirmationAgain {
            get {
                return ResourceManager.GetString("LinkLabelErrorCheckConfirmationAgain", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Ripeti la registrazione. Oppure potrete anche invitare il titolare della licenza ad effettuare una nuova registrazione.
        /// </summary>
        public static string LinkLabelErrorRegisterAgain {
            get {
                return ResourceManager.GetString("LinkLabelErrorRegisterAgain", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Conferma eseguita! Ora potrai richiedere codici di attivazione on-line quando sarà necessario.
        /// </summary>
        public static string MsgCheckConfirmationConfirm {
            get {
                return ResourceManager.GetString("MsgCheckConfirmationConfirm", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Il tuo Indirizzo E-Mail.
        /// </summary>
        public static string MsgCheckConfirmationEMail {
            get {
                return ResourceManager.GetString("MsgCheckConfirmationEMail", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a ATTENZIONE ! In base al nostro archivio registrazioni, il seguente Indirizzo E-Mail non risulta ancora confermato.
        ///Vi preghiamo di controllare la casella interna alla quale è stata inviata una mail di conferma e di seguire le istruzioni riportate, quindi attendere `qualche minuto e riprovare....
        /// </summary>
        public static string MsgCheckConfirmationNotConfirmed {
            get {
                return ResourceManager.GetString("MsgCheckConfirmationNotConfirmed", resourceCulture);
            }
        }
        
        public static string MsgFmtRegister {
            get {
                return ResourceManager.GetString("MsgFmtRegister", resourceCulture);
            }
        }
        
        public static string MsgProgressCheckConfirmation {
            get {
                return ResourceManager.GetString("MsgProgressCheckConfirmation", resourceCulture);
            }
        }
        
        public static string MsgProgressRegister {
            get {
                return ResourceManager.GetString("MsgProgressRegister", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Registrazione eseguita! Verrà da ora potrai richiedere codici di attivazione e/o licenze definite dai righi di licenza.
        ///
        ///Potrai effettuare l&apos;associazione del numero di serie al tuo identificativo registrato.
        /// </summary>
        public static string MsgRegistered {
            get {
                return ResourceManager.GetString("MsgRegistered", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Registrazione eseguita! Verrà estesa la versione di prova come da contratto .
        /// </summary>
        public static string MsgRegisteredExtendedTrial {
            get {
                return ResourceManager.GetString("MsgRegisteredExtendedTrial", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Verrà inviata a breve una mail a &quot;{0}&quot; per la conferma dell&apos;indirizzo. Dopo aver ricevuto questa mail dovrai seguire le istruzioni per confermare l&apos;indirizzo. Quando hai confermato l&apos;indirizzo E-mail potrai richiedere codici di attivazione on-line.
        ///
        ///
        ///Se è necessario ripetere la registrazione, ricomincia da capo!.
        /// </summary>
        public static string MsgRegisterSuccess {
            get {
                return ResourceManager.GetString("MsgRegisterSuccess", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Per procedere con la richiesta è necessario completare tutti gli campi contrassegnati con asterisco.
        /// </summary>
        public static string MsgRegisterValidateFieldsMissing {
            get {
                return ResourceManager.GetString("MsgRegisterValidateFieldsMissing", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Il formato dell&apos;indirizzo email non è corretto.
        ///
        ///Ricorda che la email risulta anche come Nome  Utente e non può essere modificata.
        /// </summary>
        public static string MsgRegisterValidateInvalidEMailFormat {
            get {
                return ResourceManager.GetString("MsgRegisterValidateInvalidEMailFormat", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Account gia&apos; registrato. Richiedi invio password
        /// </summary>
        public static string MsgRequestAlreadyRegistered {
            get {
                return ResourceManager.GetString("MsgRequestAlreadyRegistered", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Indirizzo E-Mail non valido.
        /// </summary>
        public static string MsgRequestInvalidEMailAddress {
            get {
                return ResourceManager.GetString("MsgRequestInvalidEMailAddress", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Richiesta di registrazione non valida. Se è necessario ripetere la registrazione, ricomincia da capo!
        /// </summary>
        public static string MsgRequestInvalidRegistrationToken {
            get {
                return ResourceManager.GetString("MsgRequestInvalidRegistrationToken", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Verifica fallita!
        ///
        ///Contatta [mailto:{0}&amp;subject={1}] in tal caso.
        /// </summary>
        public static string MsgStatusCheckConfirmationError {
            get {
                return ResourceManager.GetString("MsgStatusCheckConfirmationError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Verifica conferma registrazione in corso...
        /// </summary>
        public static string MsgStatusCheckConfirmationProgress {
            get {
                return ResourceManager.GetString("MsgStatusCheckConfirmationProgress", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Verifica completata.
        /// </summary>
        public static string MsgStatusCheckConfirmationSuccess {
            get {
                return ResourceManager.GetString("MsgStatusCheckConfirmationSuccess", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Registrazione fallita!
        ///
        ///Contatta [mailto:{0}&amp;subject={1}] in tal caso.
        /// </summary>
        public static string MsgStatusRegisterError {
            get {
                return ResourceManager.GetString("MsgStatusRegisterError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Registrazione in corso...
        /// </summary>
        public static string MsgStatusRegisterProgress {
            get {
                return ResourceManager.GetString("MsgStatusRegisterProgress", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Registrazione completata.
        /// </summary>
        public static string MsgStatusRegisterSuccess {
            get {
                return ResourceManager.GetString("MsgStatusRegisterSuccess", resourceCulture);
            }
        }
    }
}
