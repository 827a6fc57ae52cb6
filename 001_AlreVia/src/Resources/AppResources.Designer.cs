namespace AlreVia.Resources {
    using System;
    
    
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Build.Tasks.StronglyTypedResourceBuilder", "15.1.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class AppResources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal AppResources() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("AlreVia.Resources.AppResources", typeof(AppResources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }

        internal static string Accept {
            get {
                return ResourceManager.GetString("Accept", resourceCulture);
            }
        }
        
        internal static string Action {
            get {
                return ResourceManager.GetString("Action", resourceCulture);
            }
        }
        
        internal static string AddMember {
            get {
                return ResourceManager.GetString("AddMember", resourceCulture);
            }
        }
        
        internal static string Address {
            get {
                return ResourceManager.GetString("Address", resourceCulture);
            }
        }
        
        internal static string Agree {
            get {
                return ResourceManager.GetString("Agree", resourceCulture);
            }
        }
        
        internal static string AlerDownload {
            get {
                return ResourceManager.GetString("AlerDownload", resourceCulture);
            }
        }
        
        internal static string AlerInfo {
            get {
                return ResourceManager.GetString("AlerInfo", resourceCulture);
            }
        }
        
        internal static string AlerLine {
            get {
                return ResourceManager.GetString("AlerLine", resourceCulture);
            }
        }
        
        internal static string AlerLocation {
            get {
                return ResourceManager.GetString("AlerLocation", resourceCulture);
            }
        }
        
        internal static string AlerMail {
            get {
                return ResourceManager.GetString("AlerMail", resourceCulture);
            }
        }
        
        internal static string AlerRoute {
            get {
                return ResourceManager.GetString("AlerRoute", resourceCulture);
            }
        }
        
        internal static string AlertOpenLink {
            get {
                return ResourceManager.GetString("AlertOpenLink", resourceCulture);
            }
        }
        
        internal static string AlertTelCall {
            get {
                return ResourceManager.GetString("AlertTelCall", resourceCulture);
            }
        }
        
        internal static string ApplicationLine {
            get {
                return ResourceManager.GetString("ApplicationLine", resourceCulture);
            }
        }
        
        internal static string ApplicationMail {
            get {
                return ResourceManager.GetString("ApplicationMail", resourceCulture);
            }
        }
        
        internal static string ApplicationTwitter {
            get {
                return ResourceManager.GetString("ApplicationTwitter", resourceCulture);
            }
        }
        
        internal static string AppName {
            get {
                return ResourceManager.GetString("AppName", resourceCulture);
            }
        }
        
        internal static string Back {
            get {
                return ResourceManager.GetString("Back", resourceCulture);
            }
        }
        
        internal static string Birth {
            get {
                return ResourceManager.GetString("Birth", resourceCulture);
            }
        }
        
        internal static string Buzzer {
            get {
                return ResourceManager.GetString("Buzzer", resourceCulture);
            }
        }
        
        internal static string BuzzerCaution {
            get {
                return ResourceManager.GetString("BuzzerCaution", resourceCulture);
            }
        }
        
        internal static string BuzzerStateOff {
            get {
                return ResourceManager.GetString("BuzzerStateOff", resourceCulture);
            }
        }
        
        internal static string BuzzerStateOffTouch {
            get {
                return ResourceManager.GetString("BuzzerStateOffTouch", resourceCulture);
            }
        }
        
        internal static string BuzzerStateOn {
            get {
                return ResourceManager.GetString("BuzzerStateOn", resourceCulture);
            }
        }
        
        internal static string BuzzerStateOnTouch {
            get {
                return ResourceManager.GetString("BuzzerStateOnTouch", resourceCulture);
            }
        }
        
        internal static string Call {
            get {
                return ResourceManager.GetString("Call", resourceCulture);
            }
        }
        
        internal static string CAN_NOT_OPEN_CAMERA {
            get {
                return ResourceManager.GetString("CAN_NOT_OPEN_CAMERA", resourceCulture);
            }
        }
        
        internal static string Cancel {
            get {
                return ResourceManager.GetString("Cancel", resourceCulture);
            }
        }
        
        internal static string Caution {
            get {
                return ResourceManager.GetString("Caution", resourceCulture);
            }
        }
        
        internal static string ChangeEnterAlert {
            get {
                return ResourceManager.GetString("ChangeEnterAlert", resourceCulture);
            }
        }
        
        internal static string ChangeEnterMessage {
            get {
                return ResourceManager.GetString("ChangeEnterMessage", resourceCulture);
            }
        }
        
        internal static string ChangeIssue {
            get {
                return ResourceManager.GetString("ChangeIssue", resourceCulture);
            }
        }
        
        internal static string ChangeIssueAlert {
            get {
                return ResourceManager.GetString("ChangeIssueAlert", resourceCulture);
            }
        }
        
        internal static string ChangeIssueID {
            get {
                return ResourceManager.GetString("ChangeIssueID", resourceCulture);
            }
        }
        
        internal static string ChangeIssueIDError {
            get {
                return ResourceManager.GetString("ChangeIssueIDError", resourceCulture);
            }
        }
        
        internal static string ChangeIssueIDPlaceholderColor {
            get {
                return ResourceManager.GetString("ChangeIssueIDPlaceholderColor", resourceCulture);
            }
        }
        
        internal static string ChangeIssueMessage {
            get {
                return ResourceManager.GetString("ChangeIssueMessage", resourceCulture);
            }
        }
        
        internal static string ChangeIssuePass {
            get {
                return ResourceManager.GetString("ChangeIssuePass", resourceCulture);
            }
        }
        
        internal static string ChangeIssuePassConf {
            get {
                return ResourceManager.GetString("ChangeIssuePassConf", resourceCulture);
            }
        }
        
        internal static string ChangeIssuePassConfError {
            get {
                return ResourceManager.GetString("ChangeIssuePassConfError", resourceCulture);
            }
        }
        
        internal static string ChangeIssuePassConfPlaceholderColor {
            get {
                return ResourceManager.GetString("ChangeIssuePassConfPlaceholderColor", resourceCulture);
            }
        }
        
        internal static string ChangeIssuePassError {
            get {
                return ResourceManager.GetString("ChangeIssuePassError", resourceCulture);
            }
        }
        
        internal static string ChangeIssuePassPlaceholderColor {
            get {
                return ResourceManager.GetString("ChangeIssuePassPlaceholderColor", resourceCulture);
            }
        }
        
        internal static string ChangeUnMatchPassError {
            get {
                return ResourceManager.GetString("ChangeUnMatchPassError", resourceCulture);
            }
        }
        
        internal static string CheckIn {
            get {
                return ResourceManager.GetString("CheckIn", resourceCulture);
            }
        }
        
        internal static string CheckNGAddress {
            get {
                return ResourceManager.GetString("CheckNGAddress", resourceCulture);
            }
        }
        
        internal static string CheckNGEmailAddress {
            get {
                return ResourceManager.GetString("CheckNGEmailAddress", resourceCulture);
            }
        }
        
        internal static string CheckNGEmptyEmailAddress {
            get {
                return ResourceManager.GetString("CheckNGEmptyEmailAddress", resourceCulture);
            }
        }
        
        internal static string CheckNGEmptyName {
            get {
                return ResourceManager.GetString("CheckNGEmptyName", resourceCulture);
            }
        }
        
        internal static string CheckNGListEmailAddress {
            get {
                return ResourceManager.GetString("CheckNGListEmailAddress", resourceCulture);
            }
        }
        
        internal static string CheckNGLoadAddress {
            get {
                return ResourceManager.GetString("CheckNGLoadAddress", resourceCulture);
            }
        }
        
        internal static string CheckServiceRetry {
            get {
                return ResourceManager.GetString("CheckServiceRetry", resourceCulture);
            }
        }
        
        internal static string ChoseEmailAddress {
            get {
                return ResourceManager.GetString("ChoseEmailAddress", resourceCulture);
            }
        }
        
        internal static string Clear {
            get {
                return ResourceManager.GetString("Clear", resourceCulture);
            }
        }
        
        internal static string Close {
            get {
                return ResourceManager.GetString("Close", resourceCulture);
            }
        }
        
        internal static string Confirm {
            get {
                return ResourceManager.GetString("Confirm", resourceCulture);
            }
        }
        
        internal static string Contact {
            get {
                return ResourceManager.GetString("Contact", resourceCulture);
            }
        }
        
        internal static string Crime {
            get {
                return ResourceManager.GetString("Crime", resourceCulture);
            }
        }
        
        internal static string CrimeCounter {
            get {
                return ResourceManager.GetString("CrimeCounter", resourceCulture);
            }
        }
        
        internal static string CrimeTitle {
            get {
                return ResourceManager.GetString("CrimeTitle", resourceCulture);
            }
        }
        
        internal static string CurrentLocation {
            get {
                return ResourceManager.GetString("CurrentLocation", resourceCulture);
            }
        }
        
        internal static string DataLoadError {
            get {
                return ResourceManager.GetString("DataLoadError", resourceCulture);
            }
        }
        
        internal static string DataNotFound {
            get {
                return ResourceManager.GetString("DataNotFound", resourceCulture);
            }
        }
        
        internal static string DeletePushHistory_0 {
            get {
                return ResourceManager.GetString("DeletePushHistory_0", resourceCulture);
            }
        }
        
        internal static string DeletePushHistory_1 {
            get {
                return ResourceManager.GetString("DeletePushHistory_1", resourceCulture);
            }
        }
        
        internal static string DeletePushHistory_2 {
            get {
                return ResourceManager.GetString("DeletePushHistory_2", resourceCulture);
            }
        }
        
        internal static string Destroy {
            get {
                return ResourceManager.GetString("Destroy", resourceCulture);
            }
        }
        
        internal static string Digi {
            get {
                return ResourceManager.GetString("Digi", resourceCulture);
            }
        }
        
        internal static string DirectionFormat {
            get {
                return ResourceManager.GetString("DirectionFormat", resourceCulture);
            }
        }
        
        internal static string DogMail {
            get {
                return ResourceManager.GetString("DogMail", resourceCulture);
            }
        }
        
        internal static string Domain {
            get {
                return ResourceManager.GetString("Domain", resourceCulture);
            }
        }
        
        internal static string DomainAlert {
            get {
                return ResourceManager.GetString("DomainAlert", resourceCulture);
            }
        }
        
        internal static string Email {
            get {
                return ResourceManager.GetString("Email", resourceCulture);
            }
        }
        
        internal static string EmptyNickName {
            get {
                return ResourceManager.GetString("EmptyNickName", resourceCulture);
            }
        }
        
        internal static string EmptyStage {
            get {
                return ResourceManager.GetString("EmptyStage", resourceCulture);
            }
        }
        
        internal static string ErrorRegisterAlready {
            get {
                return ResourceManager.GetString("ErrorRegisterAlready", resourceCulture);
            }
        }
        
        internal static string ErrorRegisterCode {
            get {
                return ResourceManager.GetString("ErrorRegisterCode", resourceCulture);
            }
        }
        
        internal static string ErrorRegisterLimit {
            get {
                return ResourceManager.GetString("ErrorRegisterLimit", resourceCulture);
            }
        }
        
        internal static string ErrorRegisterSelf {
            get {
                return ResourceManager.GetString("ErrorRegisterSelf", resourceCulture);
            }
        }
        
        internal static string ErrorRegisterTime {
            get {
                return ResourceManager.GetString("ErrorRegisterTime", resourceCulture);
            }
        }
        
        internal static string Female {
            get {
                return ResourceManager.GetString("Female", resourceCulture);
            }
        }
        
        internal static string FraudProvisionInfo {
            get {
                return ResourceManager.GetString("FraudProvisionInfo", resourceCulture);
            }
        }
        
        internal static string GeocachingFailure {
            get {
                return ResourceManager.GetString("GeocachingFailure", resourceCulture);
            }
        }
        
        internal static string GeocachingSuccess {
            get {
                return ResourceManager.GetString("GeocachingSuccess", resourceCulture);
            }
        }
        
        internal static string GeolocationDisabled {
            get {
                return ResourceManager.GetString("GeolocationDisabled", resourceCulture);
            }
        }
        
        internal static string GeolocationTimeOut {
            get {
                return ResourceManager.GetString("GeolocationTimeOut", resourceCulture);
            }
        }
        
        internal static string Home {
            get {
                return ResourceManager.GetString("Home", resourceCulture);
            }
        }
        
        internal static string HomeCustomize {
            get {
                return ResourceManager.GetString("HomeCustomize", resourceCulture);
            }
        }
        
        internal static string HomeEnable {
            get {
                return ResourceManager.GetString("HomeEnable", resourceCulture);
            }
        }
        
        internal static string HomeOrder {
            get {
                return ResourceManager.GetString("HomeOrder", resourceCulture);
            }
        }
        
        internal static string HomeStartUp {
            get {
                return ResourceManager.GetString("HomeStartUp", resourceCulture);
            }
        }
        
        internal static string HP {
            get {
                return ResourceManager.GetString("HP", resourceCulture);
            }
        }
        
        internal static string ICounter {
            get {
                return ResourceManager.GetString("ICounter", resourceCulture);
            }
        }
        
        internal static string Important {
            get {
                return ResourceManager.GetString("Important", resourceCulture);
            }
        }
        
        internal static string IncidentCountFormat {
            get {
                return ResourceManager.GetString("IncidentCountFormat", resourceCulture);
            }
        }
        
        internal static string InputMessageSenderName {
            get {
                return ResourceManager.GetString("InputMessageSenderName", resourceCulture);
            }
        }
        
        internal static string InputTypeAddressBookEmailAddress {
            get {
                return ResourceManager.GetString("InputTypeAddressBookEmailAddress", resourceCulture);
            }
        }
        
        internal static string InputTypeDirectInputEmailAddress {
            get {
                return ResourceManager.GetString("InputTypeDirectInputEmailAddress", resourceCulture);
            }
        }
        
        internal static string IntroPageMessage {
            get {
                return ResourceManager.GetString("IntroPageMessage", resourceCulture);
            }
        }
        
        internal static string IntroPageTitle {
            get {
                return ResourceManager.GetString("IntroPageTitle", resourceCulture);
            }
        }
        
        internal static string InvalidWallPaper {
            get {
                return ResourceManager.GetString("InvalidWallPaper", resourceCulture);
            }
        }
        
        internal static string InvalidWallPaperChanged {
            get {
                return ResourceManager.GetString("InvalidWallPaperChanged", resourceCulture);
            }
        }
        
        internal static string InvalidWallPaperQuestion {
            get {
                return ResourceManager.GetString("InvalidWallPaperQuestion", resourceCulture);
            }
        }
        
        internal static string InviteMail {
            get {
                return ResourceManager.GetString("InviteMail", resourceCulture);
            }
        }
        
        internal static string InviteMailBody {
            get {
                return ResourceManager.GetString("InviteMailBody", resourceCulture);
            }
        }
        
        internal static string InviteMailTitle {
            get {
                return ResourceManager.GetString("InviteMailTitle", resourceCulture);
            }
        }
        
        internal static string Issue {
            get {
                return ResourceManager.GetString("Issue", resourceCulture);
            }
        }
        
        internal static string Karuta {
            get {
                return ResourceManager.GetString("Karuta", resourceCulture);
            }
        }
        
        internal static string KarutaList {
            get {
                return ResourceManager.GetString("KarutaList", resourceCulture);
            }
        }
        
        internal static string LayerFormat {
            get {
                return ResourceManager.GetString("LayerFormat", resourceCulture);
            }
        }
        
        internal static string LevelUp {
            get {
                return ResourceManager.GetString("LevelUp", resourceCulture);
            }
        }
        
        internal static string LimitedAt {
            get {
                return ResourceManager.GetString("LimitedAt", resourceCulture);
            }
        }
        
        internal static string LoadingError {
            get {
                return ResourceManager.GetString("LoadingError", resourceCulture);
            }
        }
        
        internal static string LoadingNetworkError {
            get {
                return ResourceManager.GetString("LoadingNetworkError", resourceCulture);
            }
        }
        
        internal static string Location {
            get {
                return ResourceManager.GetString("Location", resourceCulture);
            }
        }
        
        internal static string LocationPermission {
            get {
                return ResourceManager.GetString("LocationPermission", resourceCulture);
            }
        }
        
        internal static string MailBody {
            get {
                return ResourceManager.GetString("MailBody", resourceCulture);
            }
        }
        
        internal static string MailCannotUse {
            get {
                return ResourceManager.GetString("MailCannotUse", resourceCulture);
            }
        }
        
        internal static string MailCaution {
            get {
                return ResourceManager.GetString("MailCaution", resourceCulture);
            }
        }
        
        internal static string MailNorrirex {
            get {
                return ResourceManager.GetString("MailNorrirex", resourceCulture);
            }
        }
        
        internal static string MailTitle {
            get {
                return ResourceManager.GetString("MailTitle", resourceCulture);
            }
        }
        
        internal static string Male {
            get {
                return ResourceManager.GetString("Male", resourceCulture);
            }
        }
        
        internal static string Map {
            get {
                return ResourceManager.GetString("Map", resourceCulture);
            }
        }
        
        internal static string MapDistance {
            get {
                return ResourceManager.GetString("MapDistance", resourceCulture);
            }
        }
        
        internal static string MapEtcIncident {
            get {
                return ResourceManager.GetString("MapEtcIncident", resourceCulture);
            }
        }
        
        internal static string MapIncident {
            get {
                return ResourceManager.GetString("MapIncident", resourceCulture);
            }
        }
        
        internal static string MapLayers {
            get {
                return ResourceManager.GetString("MapLayers", resourceCulture);
            }
        }
        
        internal static string MapLayerSelect {
            get {
                return ResourceManager.GetString("MapLayerSelect", resourceCulture);
            }
        }
        
        internal static string MapLegend {
            get {
                return ResourceManager.GetString("MapLegend", resourceCulture);
            }
        }
        
        internal static string MapLegendFormat {
            get {
                return ResourceManager.GetString("MapLegendFormat", resourceCulture);
            }
        }
        
        internal static string MapLegendOverFormat {
            get {
                return ResourceManager.GetString("MapLegendOverFormat", resourceCulture);
            }
        }
        
        internal static string MapPinTapTelCall {
            get {
                return ResourceManager.GetString("MapPinTapTelCall", resourceCulture);
            }
        }
        
        internal static string MapRouteDistance {
            get {
                return ResourceManager.GetString("MapRouteDistance", resourceCulture);
            }
        }
        
        internal static string MapSagidesu {
            get {
                return ResourceManager.GetString("MapSagidesu", resourceCulture);
            }
        }
        
        internal static string MapSearch {
            get {
                return ResourceManager.GetString("MapSearch", resourceCulture);
            }
        }
        
        internal static string MapSearchArea {
            get {
                return ResourceManager.GetString("MapSearchArea", resourceCulture);
            }
        }
        
        internal static string MapSearchFromLocation {
            get {
                return ResourceManager.GetString("MapSearchFromLocation", resourceCulture);
            }
        }
        
        internal static string MapSearchFromType {
            get {
                return ResourceManager.GetString("MapSearchFromType", resourceCulture);
            }
        }
        
        internal static string MapSearchLocation {
            get {
                return ResourceManager.GetString("MapSearchLocation", resourceCulture);
            }
        }
        
        internal static string MapSearchLocationDistance {
            get {
                return ResourceManager.GetString("MapSearchLocationDistance", resourceCulture);
            }
        }
        
        internal static string MapSearchOrder {
            get {
                return ResourceManager.GetString("MapSearchOrder", resourceCulture);
            }
        }
        
        internal static string MapSearchStore {
            get {
                return ResourceManager.GetString("MapSearchStore", resourceCulture);
            }
        }
        
        internal static string MapSuspiciousPerson {
            get {
                return ResourceManager.GetString("MapSuspiciousPerson", resourceCulture);
            }
        }
        
        internal static string MapTarget {
            get {
                return ResourceManager.GetString("MapTarget", resourceCulture);
            }
        }
        
        internal static string MemberNotFound {
            get {
                return ResourceManager.GetString("MemberNotFound", resourceCulture);
            }
        }
        
        internal static string MemberPushLimit {
            get {
                return ResourceManager.GetString("MemberPushLimit", resourceCulture);
            }
        }
        
        internal static string MemberRemoveQuestion {
            get {
                return ResourceManager.GetString("MemberRemoveQuestion", resourceCulture);
            }
        }
        
        internal static string Menu {
            get {
                return ResourceManager.GetString("Menu", resourceCulture);
            }
        }
        
        internal static string Name {
            get {
                return ResourceManager.GetString("Name", resourceCulture);
            }
        }
        
        internal static string NetworkError {
            get {
                return ResourceManager.GetString("NetworkError", resourceCulture);
            }
        }
        
        internal static string News {
            get {
                return ResourceManager.GetString("News", resourceCulture);
            }
        }
        
        internal static string Next {
            get {
                return ResourceManager.GetString("Next", resourceCulture);
            }
        }
        
        internal static string NextQuiz {
            get {
                return ResourceManager.GetString("NextQuiz", resourceCulture);
            }
        }
        
        internal static string NextSummary {
            get {
                return ResourceManager.GetString("NextSummary", resourceCulture);
            }
        }
        
        internal static string NO {
            get {
                return ResourceManager.GetString("NO", resourceCulture);
            }
        }
        
        internal static string NoMemberList {
            get {
                return ResourceManager.GetString("NoMemberList", resourceCulture);
            }
        }
        
        internal static string NoTelop {
            get {
                return ResourceManager.GetString("NoTelop", resourceCulture);
            }
        }
        
        internal static string Notes {
            get {
                return ResourceManager.GetString("Notes", resourceCulture);
            }
        }
        
        internal static string OK {
            get {
                return ResourceManager.GetString("OK", resourceCulture);
            }
        }
        
        internal static string OpenDetail {
            get {
                return ResourceManager.GetString("OpenDetail", resourceCulture);
            }
        }
        
        internal static string OpenStore {
            get {
                return ResourceManager.GetString("OpenStore", resourceCulture);
            }
        }
        
        internal static string Other {
            get {
                return ResourceManager.GetString("Other", resourceCulture);
            }
        }
        
        internal static string OverlayDownload {
            get {
                return ResourceManager.GetString("OverlayDownload", resourceCulture);
            }
        }
        
        internal static string OverlayInfo {
            get {
                return ResourceManager.GetString("OverlayInfo", resourceCulture);
            }
        }
        
        internal static string OverlayLocation {
            get {
                return ResourceManager.GetString("OverlayLocation", resourceCulture);
            }
        }
        
        internal static string OverlaySettings {
            get {
                return ResourceManager.GetString("OverlaySettings", resourceCulture);
            }
        }
        
        internal static string Owner {
            get {
                return ResourceManager.GetString("Owner", resourceCulture);
            }
        }
        
        internal static string PageTitleDogMail {
            get {
                return ResourceManager.GetString("PageTitleDogMail", resourceCulture);
            }
        }
        
        internal static string PatrolLocationStatus1 {
            get {
                return ResourceManager.GetString("PatrolLocationStatus1", resourceCulture);
            }
        }
        
        internal static string PatrolLocationStatus2 {
            get {
                return ResourceManager.GetString("PatrolLocationStatus2", resourceCulture);
            }
        }
        
        internal static string PatrolLocationStatus3 {
            get {
                return ResourceManager.GetString("PatrolLocationStatus3", resourceCulture);
            }
        }
        
        internal static string PersonnelChange {
            get {
                return ResourceManager.GetString("PersonnelChange", resourceCulture);
            }
        }
        
        internal static string PersonnelChanged {
            get {
                return ResourceManager.GetString("PersonnelChanged", resourceCulture);
            }
        }
        
        internal static string PersonnelChangeQuestion {
            get {
                return ResourceManager.GetString("PersonnelChangeQuestion", resourceCulture);
            }
        }
        
        internal static string PersonnelChanging {
            get {
                return ResourceManager.GetString("PersonnelChanging", resourceCulture);
            }
        }
        
        internal static string PersonnelChangingError {
            get {
                return ResourceManager.GetString("PersonnelChangingError", resourceCulture);
            }
        }
        
        internal static string PleaseInput {
            get {
                return ResourceManager.GetString("PleaseInput", resourceCulture);
            }
        }
        
        internal static string Policy {
            get {
                return ResourceManager.GetString("Policy", resourceCulture);
            }
        }
        
        internal static string PS {
            get {
                return ResourceManager.GetString("PS", resourceCulture);
            }
        }
        
        internal static string PushOpenFormat {
            get {
                return ResourceManager.GetString("PushOpenFormat", resourceCulture);
            }
        }
        
        internal static string QRInfo {
            get {
                return ResourceManager.GetString("QRInfo", resourceCulture);
            }
        }
        
        internal static string QuestionCallFormat {
            get {
                return ResourceManager.GetString("QuestionCallFormat", resourceCulture);
            }
        }
        
        internal static string QuestionDeleteEmailAddress {
            get {
                return ResourceManager.GetString("QuestionDeleteEmailAddress", resourceCulture);
            }
        }
        
        internal static string QuestionEnabledChange {
            get {
                return ResourceManager.GetString("QuestionEnabledChange", resourceCulture);
            }
        }
        
        internal static string QuestionEnabledSave {
            get {
                return ResourceManager.GetString("QuestionEnabledSave", resourceCulture);
            }
        }
        
        internal static string QuestionnairePageMessage1 {
            get {
                return ResourceManager.GetString("QuestionnairePageMessage1", resourceCulture);
            }
        }
        
        internal static string QuestionnairePageMessage2 {
            get {
                return ResourceManager.GetString("QuestionnairePageMessage2", resourceCulture);
            }
        }
        
        internal static string QuestionnairePageMessage3 {
            get {
                return ResourceManager.GetString("QuestionnairePageMessage3", resourceCulture);
            }
        }
        
        internal static string QuestionnairePageTitle {
            get {
                return ResourceManager.GetString("QuestionnairePageTitle", resourceCulture);
            }
        }
        
        internal static string QuestionOrderChange {
            get {
                return ResourceManager.GetString("QuestionOrderChange", resourceCulture);
            }
        }
        
        internal static string QuestionOrderSave {
            get {
                return ResourceManager.GetString("QuestionOrderSave", resourceCulture);
            }
        }
        
        internal static string QuestionRouteSearch {
            get {
                return ResourceManager.GetString("QuestionRouteSearch", resourceCulture);
            }
        }
        
        internal static string QuestionSendSafety {
            get {
                return ResourceManager.GetString("QuestionSendSafety", resourceCulture);
            }
        }
        
        internal static string RankMessage {
            get {
                return ResourceManager.GetString("RankMessage", resourceCulture);
            }
        }
        
        internal static string Register {
            get {
                return ResourceManager.GetString("Register", resourceCulture);
            }
        }
        
        internal static string ReIssue {
            get {
                return ResourceManager.GetString("ReIssue", resourceCulture);
            }
        }
        
        internal static string Reload {
            get {
                return ResourceManager.GetString("Reload", resourceCulture);
            }
        }
        
        internal static string Remove {
            get {
                return ResourceManager.GetString("Remove", resourceCulture);
            }
        }
        
        internal static string RemoveMyAreaExecuteQuestion {
            get {
                return ResourceManager.GetString("RemoveMyAreaExecuteQuestion", resourceCulture);
            }
        }
        
        internal static string RemoveMyAreaExecuteQuestionFailure {
            get {
                return ResourceManager.GetString("RemoveMyAreaExecuteQuestionFailure", resourceCulture);
            }
        }
        
        internal static string Repel {
            get {
                return ResourceManager.GetString("Repel", resourceCulture);
            }
        }
        
        internal static string Residence {
            get {
                return ResourceManager.GetString("Residence", resourceCulture);
            }
        }
        
        internal static string Retry {
            get {
                return ResourceManager.GetString("Retry", resourceCulture);
            }
        }
        
        internal static string RouteAlert {
            get {
                return ResourceManager.GetString("RouteAlert", resourceCulture);
            }
        }
        
        internal static string RouteBicycling {
            get {
                return ResourceManager.GetString("RouteBicycling", resourceCulture);
            }
        }
        
        internal static string RouteDriving {
            get {
                return ResourceManager.GetString("RouteDriving", resourceCulture);
            }
        }
        
        internal static string RouteFailed {
            get {
                return ResourceManager.GetString("RouteFailed", resourceCulture);
            }
        }
        
        internal static string RouteFailure {
            get {
                return ResourceManager.GetString("RouteFailure", resourceCulture);
            }
        }
        
        internal static string RouteNotFound {
            get {
                return ResourceManager.GetString("RouteNotFound", resourceCulture);
            }
        }
        
        internal static string RouteSearch {
            get {
                return ResourceManager.GetString("RouteSearch", resourceCulture);
            }
        }
        
        internal static string RouteSearchFinished {
            get {
                return ResourceManager.GetString("RouteSearchFinished", resourceCulture);
            }
        }
        
        internal static string RouteSearching {
            get {
                return ResourceManager.GetString("RouteSearching", resourceCulture);
            }
        }
        
        internal static string RouteUpdated {
            get {
                return ResourceManager.GetString("RouteUpdated", resourceCulture);
            }
        }
        
        internal static string RouteWalking {
            get {
                return ResourceManager.GetString("RouteWalking", resourceCulture);
            }
        }
        
        internal static string SampleEmail {
            get {
                return ResourceManager.GetString("SampleEmail", resourceCulture);
            }
        }
        
        internal static string SampleName {
            get {
                return ResourceManager.GetString("SampleName", resourceCulture);
            }
        }
        
        internal static string SampleTel {
            get {
                return ResourceManager.GetString("SampleTel", resourceCulture);
            }
        }
        
        internal static string SaveMyAreaExecuteQuestion {
            get {
                return ResourceManager.GetString("SaveMyAreaExecuteQuestion", resourceCulture);
            }
        }
        
        internal static string SaveShot {
            get {
                return ResourceManager.GetString("SaveShot", resourceCulture);
            }
        }
        
        internal static string SaveTakeShot {
            get {
                return ResourceManager.GetString("SaveTakeShot", resourceCulture);
            }
        }
        
        internal static string Search {
            get {
                return ResourceManager.GetString("Search", resourceCulture);
            }
        }
        
        internal static string SelectArea {
            get {
                return ResourceManager.GetString("SelectArea", resourceCulture);
            }
        }
        
        internal static string SelectBirth {
            get {
                return ResourceManager.GetString("SelectBirth", resourceCulture);
            }
        }
        
        internal static string SelectInputTypeEmailAddress {
            get {
                return ResourceManager.GetString("SelectInputTypeEmailAddress", resourceCulture);
            }
        }
        
        internal static string SelectResidence {
            get {
                return ResourceManager.GetString("SelectResidence", resourceCulture);
            }
        }
        
        internal static string SelectSendApplication {
            get {
                return ResourceManager.GetString("SelectSendApplication", resourceCulture);
            }
        }
        
        internal static string SelectSex {
            get {
                return ResourceManager.GetString("SelectSex", resourceCulture);
            }
        }
        
        internal static string SendAt {
            get {
                return ResourceManager.GetString("SendAt", resourceCulture);
            }
        }
        
        internal static string Sender1Name {
            get {
                return ResourceManager.GetString("Sender1Name", resourceCulture);
            }
        }
        
        internal static string Sender2Name {
            get {
                return ResourceManager.GetString("Sender2Name", resourceCulture);
            }
        }
        
        internal static string Sender3Name {
            get {
                return ResourceManager.GetString("Sender3Name", resourceCulture);
            }
        }
        
        internal static string SenderName {
            get {
                return ResourceManager.GetString("SenderName", resourceCulture);
            }
        }
        
        internal static string SendingMessage {
            get {
                return ResourceManager.GetString("SendingMessage", resourceCulture);
            }
        }
        
        internal static string SendingMessageFailed {
            get {
                return ResourceManager.GetString("SendingMessageFailed", resourceCulture);
            }
        }
        
        internal static string SendingMessageSuccess {
            get {
                return ResourceManager.GetString("SendingMessageSuccess", resourceCulture);
            }
        }
        
        internal static string SendMail {
            get {
                return ResourceManager.GetString("SendMail", resourceCulture);
            }
        }
        
        internal static string Setting {
            get {
                return ResourceManager.GetString("Setting", resourceCulture);
            }
        }
        
        internal static string SettingAbouttheApplication {
            get {
                return ResourceManager.GetString("SettingAbouttheApplication", resourceCulture);
            }
        }
        
        internal static string SettingAppInfo {
            get {
                return ResourceManager.GetString("SettingAppInfo", resourceCulture);
            }
        }
        
        internal static string SettingAttachedToMail {
            get {
                return ResourceManager.GetString("SettingAttachedToMail", resourceCulture);
            }
        }
        
        internal static string SettingBuzzer {
            get {
                return ResourceManager.GetString("SettingBuzzer", resourceCulture);
            }
        }
        
        internal static string SettingBuzzerRepelTest {
            get {
                return ResourceManager.GetString("SettingBuzzerRepelTest", resourceCulture);
            }
        }
        
        internal static string SettingBuzzerSender {
            get {
                return ResourceManager.GetString("SettingBuzzerSender", resourceCulture);
            }
        }
        
        internal static string SettingBuzzerTest {
            get {
                return ResourceManager.GetString("SettingBuzzerTest", resourceCulture);
            }
        }
        
        internal static string SettingChange {
            get {
                return ResourceManager.GetString("SettingChange", resourceCulture);
            }
        }
        
        internal static string SettingChangeCaution {
            get {
                return ResourceManager.GetString("SettingChangeCaution", resourceCulture);
            }
        }
        
        internal static string SettingChangeExecute {
            get {
                return ResourceManager.GetString("SettingChangeExecute", resourceCulture);
            }
        }
        
        internal static string SettingChangeExecuteQuestion {
            get {
                return ResourceManager.GetString("SettingChangeExecuteQuestion", resourceCulture);
            }
        }
        
        internal static string SettingChangeExecuting {
            get {
                return ResourceManager.GetString("SettingChangeExecuting", resourceCulture);
            }
        }
        
        internal static string SettingChangeExecutingCompleted {
            get {
                return ResourceManager.GetString("SettingChangeExecutingCompleted", resourceCulture);
            }
        }
        
        internal static string SettingChangeExecutingFailure {
            get {
                return ResourceManager.GetString("SettingChangeExecutingFailure", resourceCulture);
            }
        }
        
        internal static string SettingChangeExecutingFailure2 {
            get {
                return ResourceManager.GetString("SettingChangeExecutingFailure2", resourceCulture);
            }
        }
        
        internal static string SettingChangeInput {
            get {
                return ResourceManager.GetString("SettingChangeInput", resourceCulture);
            }
        }
        
        internal static string SettingChangeInputEnter {
            get {
                return ResourceManager.GetString("SettingChangeInputEnter", resourceCulture);
            }
        }
        
        internal static string SettingChangeInputError {
            get {
                return ResourceManager.GetString("SettingChangeInputError", resourceCulture);
            }
        }
        
        internal static string SettingChangeIssue {
            get {
                return ResourceManager.GetString("SettingChangeIssue", resourceCulture);
            }
        }
        
        internal static string SettingChangeIssued {
            get {
                return ResourceManager.GetString("SettingChangeIssued", resourceCulture);
            }
        }
        
        internal static string SettingChangeTo {
            get {
                return ResourceManager.GetString("SettingChangeTo", resourceCulture);
            }
        }
        
        internal static string SettingContact {
            get {
                return ResourceManager.GetString("SettingContact", resourceCulture);
            }
        }
        
        internal static string SettingCrimeTypePhantomKiller {
            get {
                return ResourceManager.GetString("SettingCrimeTypePhantomKiller", resourceCulture);
            }
        }
        
        internal static string SettingCrimeTypePhoneFraud {
            get {
                return ResourceManager.GetString("SettingCrimeTypePhoneFraud", resourceCulture);
            }
        }
        
        internal static string SettingCrimeTypeRobber {
            get {
                return ResourceManager.GetString("SettingCrimeTypeRobber", resourceCulture);
            }
        }
        
        internal static string SettingCrimeTypeSnatcher {
            get {
                return ResourceManager.GetString("SettingCrimeTypeSnatcher", resourceCulture);
            }
        }
        
        internal static string SettingCrimeTypeSuspiciousPerson {
            get {
                return ResourceManager.GetString("SettingCrimeTypeSuspiciousPerson", resourceCulture);
            }
        }
        
        internal static string SettingDogSender {
            get {
                return ResourceManager.GetString("SettingDogSender", resourceCulture);
            }
        }
        
        internal static string SettingHelp {
            get {
                return ResourceManager.GetString("SettingHelp", resourceCulture);
            }
        }
        
        internal static string SettingIssueExecuteQuestion {
            get {
                return ResourceManager.GetString("SettingIssueExecuteQuestion", resourceCulture);
            }
        }
        
        internal static string SettingIssueExecuting {
            get {
                return ResourceManager.GetString("SettingIssueExecuting", resourceCulture);
            }
        }
        
        internal static string SettingIssueExecutingCompleted {
            get {
                return ResourceManager.GetString("SettingIssueExecutingCompleted", resourceCulture);
            }
        }
        
        internal static string SettingIssueExecutingFailure {
            get {
                return ResourceManager.GetString("SettingIssueExecutingFailure", resourceCulture);
            }
        }
        
        internal static string SettingIssueExecutingFailure10 {
            get {
                return ResourceManager.GetString("SettingIssueExecutingFailure10", resourceCulture);
            }
        }
        
        internal static string SettingIssueInputError {
            get {
                return ResourceManager.GetString("SettingIssueInputError", resourceCulture);
            }
        }
        
        internal static string SettingMail {
            get {
                return ResourceManager.GetString("SettingMail", resourceCulture);
            }
        }
        
        internal static string SettingNotificationSettings {
            get {
                return ResourceManager.GetString("SettingNotificationSettings", resourceCulture);
            }
        }
        
        internal static string SettingPush {
            get {
                return ResourceManager.GetString("SettingPush", resourceCulture);
            }
        }
        
        internal static string SettingReceiveArea {
            get {
                return ResourceManager.GetString("SettingReceiveArea", resourceCulture);
            }
        }
        
        internal static string SettingReceiveArea1 {
            get {
                return ResourceManager.GetString("SettingReceiveArea1", resourceCulture);
            }
        }
        
        internal static string SettingReceiveArea2 {
            get {
                return ResourceManager.GetString("SettingReceiveArea2", resourceCulture);
            }
        }
        
        internal static string SettingReceiveArea3 {
            get {
                return ResourceManager.GetString("SettingReceiveArea3", resourceCulture);
            }
        }
        
        internal static string SettingReceiveAreaSelect {
            get {
                return ResourceManager.GetString("SettingReceiveAreaSelect", resourceCulture);
            }
        }
        
        internal static string SettingReceiveCrimeType {
            get {
                return ResourceManager.GetString("SettingReceiveCrimeType", resourceCulture);
            }
        }
        
        internal static string SettingReceivePushNotifications {
            get {
                return ResourceManager.GetString("SettingReceivePushNotifications", resourceCulture);
            }
        }
        
        internal static string SettingRepelTest {
            get {
                return ResourceManager.GetString("SettingRepelTest", resourceCulture);
            }
        }
        
        internal static string SettingSelect {
            get {
                return ResourceManager.GetString("SettingSelect", resourceCulture);
            }
        }
        
        internal static string SettingVersion {
            get {
                return ResourceManager.GetString("SettingVersion", resourceCulture);
            }
        }
        
        internal static string SetWallPaper {
            get {
                return ResourceManager.GetString("SetWallPaper", resourceCulture);
            }
        }
        
        internal static string SetWallPaperChanged {
            get {
                return ResourceManager.GetString("SetWallPaperChanged", resourceCulture);
            }
        }
        
        internal static string SetWallPaperQuestion {
            get {
                return ResourceManager.GetString("SetWallPaperQuestion", resourceCulture);
            }
        }
        
        internal static string Sex {
            get {
                return ResourceManager.GetString("Sex", resourceCulture);
            }
        }
        
        internal static string Shot {
            get {
                return ResourceManager.GetString("Shot", resourceCulture);
            }
        }
        
        internal static string SignError {
            get {
                return ResourceManager.GetString("SignError", resourceCulture);
            }
        }
        
        internal static string Skip {
            get {
                return ResourceManager.GetString("Skip", resourceCulture);
            }
        }
        
        internal static string SpecialFraudMethod {
            get {
                return ResourceManager.GetString("SpecialFraudMethod", resourceCulture);
            }
        }
        
        internal static string SpecialFraudProvision {
            get {
                return ResourceManager.GetString("SpecialFraudProvision", resourceCulture);
            }
        }
        
        internal static string SpecialFraudTopics {
            get {
                return ResourceManager.GetString("SpecialFraudTopics", resourceCulture);
            }
        }
        
        internal static string SpInfo {
            get {
                return ResourceManager.GetString("SpInfo", resourceCulture);
            }
        }
        
        internal static string Start {
            get {
                return ResourceManager.GetString("Start", resourceCulture);
            }
        }
        
        internal static string StartQrReader {
            get {
                return ResourceManager.GetString("StartQrReader", resourceCulture);
            }
        }
        
        internal static string Store {
            get {
                return ResourceManager.GetString("Store", resourceCulture);
            }
        }
        
        internal static string StoreEndService {
            get {
                return ResourceManager.GetString("StoreEndService", resourceCulture);
            }
        }
        
        internal static string StoreFailure {
            get {
                return ResourceManager.GetString("StoreFailure", resourceCulture);
            }
        }
        
        internal static string StoreOnNewVersion {
            get {
                return ResourceManager.GetString("StoreOnNewVersion", resourceCulture);
            }
        }
        
        internal static string Tel {
            get {
                return ResourceManager.GetString("Tel", resourceCulture);
            }
        }
        
        internal static string TimeRequired {
            get {
                return ResourceManager.GetString("TimeRequired", resourceCulture);
            }
        }
        
        internal static string TimeSample {
            get {
                return ResourceManager.GetString("TimeSample", resourceCulture);
            }
        }
        
        internal static string TimeUnitDaysAgo {
            get {
                return ResourceManager.GetString("TimeUnitDaysAgo", resourceCulture);
            }
        }
        
        internal static string TimeUnitFormatMD {
            get {
                return ResourceManager.GetString("TimeUnitFormatMD", resourceCulture);
            }
        }
        
        internal static string TimeUnitFormatYMD {
            get {
                return ResourceManager.GetString("TimeUnitFormatYMD", resourceCulture);
            }
        }
        
        internal static string TimeUnitHoursAgo {
            get {
                return ResourceManager.GetString("TimeUnitHoursAgo", resourceCulture);
            }
        }
        
        internal static string TimeUnitMinutesAgo {
            get {
                return ResourceManager.GetString("TimeUnitMinutesAgo", resourceCulture);
            }
        }
        
        internal static string TimeUnitSecondsAgo {
            get {
                return ResourceManager.GetString("TimeUnitSecondsAgo", resourceCulture);
            }
        }
        
        internal static string Title {
            get {
                return ResourceManager.GetString("Title", resourceCulture);
            }
        }
        
        internal static string Top {
            get {
                return ResourceManager.GetString("Top", resourceCulture);
            }
        }
        
        internal static string Twitter {
            get {
                return ResourceManager.GetString("Twitter", resourceCulture);
            }
        }
        
        internal static string TwitterName {
            get {
                return ResourceManager.GetString("TwitterName", resourceCulture);
            }
        }
        
        internal static string UpdateMember {
            get {
                return ResourceManager.GetString("UpdateMember", resourceCulture);
            }
        }
        
        internal static string UpdateMemberFailed {
            get {
                return ResourceManager.GetString("UpdateMemberFailed", resourceCulture);
            }
        }
        
        internal static string UpdateMemberSuccess {
            get {
                return ResourceManager.GetString("UpdateMemberSuccess", resourceCulture);
            }
        }
        
        internal static string UpdateProfile {
            get {
                return ResourceManager.GetString("UpdateProfile", resourceCulture);
            }
        }
        
        internal static string UpdateProfileFailed {
            get {
                return ResourceManager.GetString("UpdateProfileFailed", resourceCulture);
            }
        }
        
        internal static string UpdateProfileSuccess {
            get {
                return ResourceManager.GetString("UpdateProfileSuccess", resourceCulture);
            }
        }
        
        internal static string VisitedPoliceStation {
            get {
                return ResourceManager.GetString("VisitedPoliceStation", resourceCulture);
            }
        }
        
        internal static string WallPaperDownloading {
            get {
                return ResourceManager.GetString("WallPaperDownloading", resourceCulture);
            }
        }
        
        internal static string WallPaperDownloadingError {
            get {
                return ResourceManager.GetString("WallPaperDownloadingError", resourceCulture);
            }
        }
        
        internal static string WebSchool {
            get {
                return ResourceManager.GetString("WebSchool", resourceCulture);
            }
        }
        
        internal static string Welcome {
            get {
                return ResourceManager.GetString("Welcome", resourceCulture);
            }
        }
        
        internal static string Welcome2 {
            get {
                return ResourceManager.GetString("Welcome2", resourceCulture);
            }
        }
        
        internal static string WomenAndChildren {
            get {
                return ResourceManager.GetString("WomenAndChildren", resourceCulture);
            }
        }
        
        internal static string YearFormat {
            get {
                return ResourceManager.GetString("YearFormat", resourceCulture);
            }
        }
        
        internal static string YES {
            get {
                return ResourceManager.GetString("YES", resourceCulture);
            }
        }
        
        internal static string YourQrCode {
            get {
                return ResourceManager.GetString("YourQrCode", resourceCulture);
            }
        }
    }
}
