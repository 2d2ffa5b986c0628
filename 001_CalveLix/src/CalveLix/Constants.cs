/*
 * Collects the fixed values the shared app code reads: date-time format strings, user-facing
 * alert, validation, prompt, heading, message, error, label and menu texts, image names, photo
 * limits, integer request codes, colors, HTTP and form parameter names, validation regexes, and a
 * relative course URL with a course-ID and an email placeholder. Every member is a const string or
 * int, so nothing here holds state or needs setup, and another assembly that reads a value keeps
 * the one it was built with until it is rebuilt. Texts containing {0} or {1} are composite format
 * strings for string.Format, and the rest are shown as written.
 */
using Xamarin.Forms;

namespace CalveLix
{
    public static class Constants
    {
        //Formats
        public const string FORMAT_DATEFILE = "yyyyMMdd";
        /// <summary>
        /// HH is the 24-hour clock and " - " is copied literally, so a time of 14:05 ends the text
        /// as " - 14:05". In .NET custom formats, '/' and ':' stand for the date and time
        /// separators of the culture passed to ToString, so the output has this exact layout only
        /// for cultures whose separators are '/' and ':', such as the invariant culture.
        /// </summary>
        public const string FORMAT_DATETIME = "yyyy/MM/dd - HH:mm";
        /// <summary>
        /// Day-first display form with minutes but no seconds. FORMAT_DATEONLYDISPLAY below is the
        /// same layout without the time, so ParseExact with one format rejects text written with
        /// the other.
        /// </summary>
        public const string FORMAT_DATEDISPLAY = "dd/MM/yyyy HH:mm";
        public const string FORMAT_DATEONLYDISPLAY = "dd/MM/yyyy";
        public const string FORMAT_DATETIMEDEFAULT = "yyyyMMddHHmmss";
        /// <summary>
        /// Year-first 24-hour form with milliseconds, where 'fff' always gives three digits (7 ms
        /// prints as "007"). The T between date and time and the '-' signs are copied literally,
        /// and no offset or zone designator is written. The ':' is still the culture's time
        /// separator, so the invariant culture gives this exact text.
        /// </summary>
        public const string FORMAT_DATETIMESYNC = "yyyy-MM-ddTHH:mm:ss.fff";

        //NOTE: save format suitable for DB save and will sort in rational order alphabetically and numerically
        public const string FORMAT_DATESAVEFORMAT = "dd/MM/yyyy HH:mm:ss.000";


        //NewTask Notifications
        public const string NOTIFY_NEWAUDITS = "New Tasks have arrived on your device";
        public const string NOTIFY_PENDINGUPLOADS = "You have Tasks waiting to be uploaded, please synchronise as soon as possible";

        //Alerts       
        public const string ALERT_CHANGESSAVED = "Changes saved";
        public const string ALERT_NOTHINGSAVED = "Nothing was saved";
        public const string ALERT_ASSETSAVED = "Asset details saved";
        public const string ALERT_DELETEPHOTO = "Delete this Photo?";
        public const string ALERT_SIGNEDOUT = "You have now signed out";
        public const string ALERT_ASSETDELETED = "Asset details deleted";
        public const string ALERT_ASSETNOTSAVED = "Asset details not saved";
        public const string ALERT_TITLE_YOUMUSTSYNC = "Sync before sign out";
        public const string ALERT_PUSHSAVECHANGES = "Please save the changes";
        public const string ALERT_SCHEMATICEMPTY = "Schematic table is empty";
        public const string ALERT_TASKNOACCESS = "Tasks completed - No Access";
        public const string ALERT_NOACCESSTOBUILDING = "No Access To Building";
        public const string ALERT_CANNOTSIGNIN = "Cannot sign in at this time";
        public const string ALERT_ONEMORECLICK = "App info with one more click...";
        public const string ALERT_AUDITCOMPLETE = "Building Audit is now complete";
        /// <summary>
        /// The square brackets are literal characters in the displayed text. Only curly-brace items
        /// are ever filled in by string.Format.
        /// </summary>
        public const string ALERT_ASSETNOACCESS = "Asset has been marked [No Access]";
        public const string ALERT_ERRORDURINGLOGIN = "An error occurred during sign in";
        public const string ALERT_PLEASESELECTTHEBUILDING = "Please select the building";
        public const string ALERT_INVALIDEMAILANDPWD = "Invalid email address or password";
        public const string ALERT_BUILDINGNOACCESS = "Building has been marked [No Access]";
        public const string ALERT_CONFIRMDELETENOTE = "You won't be able to recover this Note";
        public const string ALERT_CONFIRMDELETEIMAGE = "You won't be able to recover this Photo";
        public const string ALERT_INCOMPLETEASSETLIST = "The following audits must be completed";
        public const string ALERT_SAVECHANGES = "Do you want to exit without saving your changes?";
        public const string ALERT_PLEASESELECTATLEASTTHEBUILDING = "Please select atleast one task";
        public const string ALERT_CHECKINTERNETCONNECTIVITY = "Please check your internet connectivity";
        public const string ALERT_CLOSEAUDIT = "This will complete the Audit on this Building. Continue?";
        public const string ALERT_REQUESTTOENABLEPERMISSION = "Kindly enable all required permissions.";
        public const string ALERT_CLOSEASSETAUDIT = "This will complete the Audit on this Asset. Continue?";
        public const string ALERT_CANNOTSYNC = "Cannot sync at this time, please check internet connection";
        public const string ALERT_AUDITCOMPLETECANNOTADDNOTE = "Cannot add note when the audit is completed";
        /// <summary>
        /// Holds the same text as ALERT_CLOSEAUDIT. The two are independent literals, so editing
        /// one wording leaves the other as it was.
        /// </summary>
        public const string ALERT_CLOSEAUDITMSG = "This will complete the Audit on this Building. Continue?";
        public const string ALERT_AUDITCOMPLETECANNOTADDPHOTO = "Cannot add photo when the audit is completed";
        public const string ALERT_UNABLETOPROCESSASSET = "Unable to process, selected asset is not available on DB";
        public const string ALERT_SYNCRUNNING = "Sync already running, please wait for the current sync to complete";
        public const string ALERT_TURNONWIFI = "Cannot sync at this time, please check internet connection [Turn on WIFI]";
        public const string ALERT_ASSETCONFIRMSAVE = "Are you sure all Assets have been audited and Observations recorded?";
        public const string ALERT_WARNUSERSYNCNOTCOMPLETEDCONFORMATION = "The sync has not completed. Do you wish to proceed?";
        public const string ALERT_CLOSETASKAUDIT = "Mark all current tasks as completed?(Click No if a visit is to be rearranged)";
        public const string ALERT_CANNOTSENDFORGOTTENPASS = "Cannot send password reminder at this time, please check internet connection";
        public const string ALERT_SYNCREQUIREDTOLOGOUT = "You have completed Tasks waiting to be uploaded. Please synchronise before you sign out";
        public const string ALERT_CLOSETASKNOACCESSAUDIT = "Mark all current Tasks for this Asset as Completed? (Click No if a visit is to be rearranged)";
        /// <summary>
        /// Matches the per-asset limit COUNT_ASSETMAXPHOTO by subject. The text names no number, so
        /// it stays correct whatever value that limit is given.
        /// </summary>
        public const string ALERT_MAXIMUMASSETPHOTOSREACHED = "Maximum number of photos for this asset reached. Please delete one and retake if necessary";
        public const string ALERT_ASSETCONFIRMDELETE = "Are you sure? All details will be deleted including Observations and Photos associated with this Asset";
        public const string ALERT_DELETEINCOMPLETEAUDITCONFORMATION = "If a Task is unfinished it's details will be Deleted. Are you sure you want to sign out?";
        /// <summary>
        /// Building counterpart of the message above, matching COUNT_BUILDINGMAXPHOTO by subject
        /// and likewise naming no number.
        /// </summary>
        public const string ALERT_MAXIMUMBUILDINGPHOTOSREACHED = "Maximum number of photos for this building reached. Please delete one and retake if necessary";
        public const string ALERT_PROBLEMUPLOADING = "There was a problem uploading your Task. All Tasks must be uploaded in order to Sign Out, please try again.";
        public const string ALERT_COMPLETEINCIDENT = "The Incident has been saved sucessfully";
        public const string ALERT_ADDBARCODE = "Do you want to include the barcode ?";
        public const string ALERT_CHANGEBARCODE = "Do you want to change the barcode ?";
        public const string ALERT_ASSETREQUEST = "Do you want to overide the existing AssetId for the Asset Request?";
        public const string ALERT_DELETEASSETREQUEST = "Do you want to delete the Asset Request ?";
        public const string ALERT_LEAVEPAGE = "Do you want to leave the Page?";
        public const string ALERT_LEAVECOURSE = "Do you want to leave the course?";
        public const string ALERT_COMPLETEDCOURSEEXIST = "Already you completed selected course.";

        //Alert Message
        public const string ALERT_MAXLENGTH = "Maximum {0} characters long";
        /// <summary>
        /// Like ALERT_MAXLENGTH above, this and the following {0} texts take one argument through
        /// string.Format, so string.Format(ALERT_MINLENGTH, 3) gives "Minimum 3 characters long".
        /// Calling string.Format with no argument throws FormatException, and showing the constant
        /// unformatted displays the literal "{0}".
        /// </summary>
        public const string ALERT_MINLENGTH = "Minimum {0} characters long";
        public const string ALERT_INTMINLENGTH = "Minimum value allowed is {0}";
        public const string ALERT_INTMAXLENGTH = "Maximum value allowed is {0}";
        /// <summary>
        /// Fixed wording for a minimum of one. ALERT_SELECTATLEASTMINIMUMOPTION below covers other
        /// minimums, so an argument of 3 gives "Select at least 3 options".
        /// </summary>
        public const string ALERT_SELECTATLEASTONEOPTION = "Select at least 1 option";
        public const string ALERT_SELECTATLEASTMINIMUMOPTION = "Select at least {0} options";
        public const string ALERT_DATACANNOTINCLUDE = "Cannot include {0}";
        public const string ALERT_DATASHOULDINCLUDE = "Data Should include {0}";
        public const string ALERT_DATASHOULDNOTMATCH = "Data Should not match {0}";
        public const string ALERT_DATASHOULDMATCH = "Should match the following data {0}";
        /// <summary>
        /// Upper-bound counterpart of the minimum-option text: an argument of 2 gives "Cannot
        /// select more than 2 options".
        /// </summary>
        public const string ALERT_CANNOTCHECKMORE = "Cannot select more than {0} options";
        public const string ALERT_SELECTANYORGANIZATION = "Please select any one of the organisation";

        //Validation Messages
        public const string VALIDATION_SELECTREASON = "Please select a Reason";
        public const string VALIDATION_BARCODEEXISTS = "Barcode already exists";
        public const string VALIDATION_COMPLETECOMMENTS = "Please add a Comment";
        public const string VALIDATION_CONFIRMSCHEMATIC = "Please select a Schematic";
        public const string VALIDATION_SELECTASSETTYPE = "Please select the Asset Type";
        public const string VALIDATION_SELECTASSETSPACE = "Please select the Asset Space";
        public const string VALIDATION_SELECTANALYSISTYPE = "Please select the Analysis Type";
        public const string VALIDATION_COMPLETEEMAILANDPWD = "Please enter an Email and Password";
        /// <summary>
        /// The square brackets around To and From are literal text, not format items, so this
        /// string can be shown without string.Format.
        /// </summary>
        public const string VALIDATION_TODATEGTFROMDATE = "The [To] date should be after the [From] date";
        public const string VALIDATION_SELECTORG = "Please select Organisation";

        //Dropdown Prompts
        public const string DROPDOWN_SELECTREASON = "Select a Reason";
        /// <summary>
        /// Each prompt here has a VALIDATION_ message on the same subject (reason, schematic, asset
        /// type, asset space, analysis type, organisation), but the site, building and area prompts
        /// have none. Prompt and message are separate literals, so a wording change in one does not
        /// reach the other.
        /// </summary>
        public const string DROPDOWN_CONFIRMSCHEMATIC = "Select a Schematic";
        public const string DROPDOWN_SELECTASSETTYPE = "Select the Asset Type";
        public const string DROPDOWN_SELECTASSETSPACE = "Select the Asset Space";
        public const string DROPDOWN_SELECTSITE = "Select Site";
        public const string DROPDOWN_SELECTBUILDING = "Select Building";
        public const string DROPDOWN_SELECTAREA = "Select Area";
        public const string DROPDOWN_SELECTANALYSISTYPE = "Select the Analysis Type";
        public const string DROPDOWN_SELECTALLORG = "Select Organisation";

        //Headings
        public const string HEADING_EXIT = "Exit";
        public const string HEADING_NODATA = "No Data";
        public const string HEADING_WARNING = "Warning";
        public const string HEADING_ADDSITE = "Add Site";
        public const string HEADING_ADDPHOTO = "Add Photo";
        public const string HEADING_VIEWEXIT = "View/Edit";
        public const string HEADING_SIGNATURE = "Signature";
        public const string HEADING_ADDWITNESS = "Add Witness";
        public const string HEADING_NOTELIST = "Building Notes";
        public const string HEADING_DELETEPHOTO = "Delete Photo";
        public const string HEADING_ADDEMPLOYEE = "Add Employee";
        public const string HEADING_ADDINCIDENT = "Add Incident";
        public const string HEADING_PHOTOLIST = "Building Photos";
        public const string HEADING_ASSETNOTELIST = "Asset Notes";
        /// <summary>
        /// Same text as the default title argument of INotification.SyncNotification. That default
        /// is its own literal and does not read this constant.
        /// </summary>
        public const string HEADING_APPTITLE = "Zallazo Manager";
        public const string HEADING_LOACATION = "Incident Location";
        public const string HEADING_MAINPAGETITLE = "Asset Auditor";
        public const string HEADING_ASSETPHOTOLIST = "Asset Photos";
        public const string HEADING_REPORTPREVIEW = "Report Preview";
        public const string HEADING_DELETEINCIDENT = "Delete Incident";
        public const string HEADING_OBSERVATIONSTITLE = "Observations";
        /// <summary>
        /// The only heading with a format item: string.Format(HEADING_SAMPLESTAKEN, 2) gives "New
        /// Sample - (2)", and the round brackets are literal.
        /// </summary>
        public const string HEADING_SAMPLESTAKEN = "New Sample - ({0})";
        public const string HEADING_ASSETDETAILSTITLE = "Asset Details";
        public const string HEADING_BUILDINGASSETTITLE = "Building Assets";
        public const string HEADING_MAINPAGESUBTITLE = "Contoso Estates";
        public const string HEADING_SYNCHRONISATIONTITLE = "Synchronisation";
        public const string HEADING_ADDNEWASSETDETAILSTITLE = "Add New Asset";
        public const string HEADING_BUILDINGDETAILSTITLE = "Building Details";
        public const string HEADING_AUDITCOMPLETIONTITLE = "Audit Completion";
        public const string HEADING_NOACCESSASSETTITLE = "No Access to Asset";
        public const string HEADING_ADDWITNESSDETAILS = "Add Witness Details";
        public const string HEADING_ADDNONEMPLOYEE = "Add Non-Employee Details";
        public const string HEADING_ADDPERSONDETAILS = "Affected Person Details";
        public const string HEADING_INJURESANDFIRSTAID = "Injuries and First Aid";
        public const string HEADING_NOACCESSBUILDINGTITLE = "No Access to Building";
        public const string HEADING_ADDEMPLOYEEDETAILS = "Affected Employee Details";
        public const string HEADING_MARKNOACCESSTOTASKS = "Mark No Access to Tasks";
        public const string HEADING_ASSETBARCODES = "Asset Barcodes";
        //Messages

        public const string MSG_SINGULARNOTE = "Note";
        /// <summary>
        /// MSG_SINGULARNOTE and this constant form a singular/plural pair, as do MSG_SINGULARPHOTO
        /// and MSG_BUILDINGPHOTO. MSG_NOACCESSPHOTO holds the same "Photos" text as a separate
        /// constant.
        /// </summary>
        public const string MSG_BUILDINGNOTE = "Notes";
        public const string MSG_SINGULARPHOTO = "Photo";
        public const string MSG_NOACCESSPHOTO = "Photos";
        public const string MSG_BUILDINGPHOTO = "Photos";
        public const string MSG_SELECTANYOPTION = "Select";
        public const string MSG_NEWTASKS = "New Tasks";
        public const string MSG_EMPTYNOTE = "Please enter a Note";
        public const string NORECOMMENDATION = "No Recommendations";
        public const string MSG_SEARCHINGFORTASKS = "Searching for Tasks";
        public const string MSG_EMPTYINTENT = "Intent is a required field";
        public const string MSG_TASKSAWAITINGUPLOAD = "Tasks Awaiting Upload";
        public const string MSG_PAGECONSTRUCTING = "Page under construction";
        public const string MSG_DATAISNOTAVAILABLE = "Data is not available";
        public const string MSG_AUDITREQUIRED = "A Building Audit is Required";
        public const string MSG_SELECTDATERANGE = "Please select a date range";
        public const string MSG_CAMERANOTAVAILABLE = "Camera is not available";
        public const string MSG_SELECTSITEFROMABOVE = "Select a site from above";
        public const string MSG_DATERANGECANCELLED = "Custom date range cancelled";
        public const string MSG_SELECTITEMS = "Please complete the mandatory items";
        public const string MSG_DUPLICATECONTACTNUMBER = "Duplicate Contact Number";
        public const string MSG_IMAGENOTSAVED = "Captured Image has not been saved";
        public const string MSG_TAKEPHOTO = "Please take a Building Photo to proceed";
        public const string MSG_ENTEREMAILADDRESS = "Please enter your email address";
        public const string MSG_IMAGENOTAVAILABLE = "Selected Image is not available";
        /// <summary>
        /// Same text as MSG_SELECTDATERANGE, and each is its own literal.
        /// </summary>
        public const string MSG_SELECTANYONEDATERANGE = "Please select a date range";
        public const string MSG_INVALIDEMAILADDRESS = "The email entered is not a valid email address";
        public const string MSG_TODATEISNOTLESSERTHANFROMDATE = "To date is not lesser than from date";
        public const string MSG_FROMDATEISNOTGREATERTHANTODATE = "From date is not greater than to date";
        public const string MSG_ASSETBARCODEDOESNOTMATCH = "Barcode scanned does not match the Asset barcode";
        public const string MSG_ENABLEGPS = "Please enable the GPS and Location Services to access your current location";
        public const string MSG_ENABLEPERMISSIONFORGPS = "Please grant permission for this application to access your current location";
        public const string MSG_RESETMAILADDRESS = "Please check your email for instructions on how to reset your password. If the email doesn't arrive soon, please check your spam folder";
        public const string MSG_FILESAVED = "The file has been exported successfully";
        public const string MSG_NOTIFICATIONPERMISSIONISSUE = "You do not have the permission to get this notification";
        public const string MSG_NOTIFICATIONAPIACCESSISSUE = "Unable to fetch the notification from server";

        public const string MSG_NOTAVAILABLE = "Not Available";
        public const string MSG_SIGNATURETITLE = "Add Signature";
        public const string MSG_INVALIDPOSTCODE = "Invalid Postcode";
        public const string MSG_CANNOTADDPHOTOS = "You cannot add photos";
        /// <summary>
        /// Same text as ALERT_LEAVECOURSE, kept as a separate literal.
        /// </summary>
        public const string MSG_EXIT = "Do you want to leave the course?";
        public const string MSG_NOEMPLOYEES = "No employees are available";
        public const string MSG_DELETEPHOTO = "Do you want delete the photo?";
        public const string MSG_CANNOTDELETEPHOTO = "Cannot delete the photo.";
        public const string MSG_CANNOTADDSIGNATURE = "You cannot add signature";
        public const string MSG_FILLTOWN = "Please enter the town and continue.";
        public const string MSG_FIELDVERIFICATION = "Please fill all the fields.";
        public const string MSG_EMPLOYEEVERIFIATION = "Please select the employee.";
        public const string MSG_POSTCODE = "Please enter the postcode and continue.";
        public const string MSG_FILLSTREET = "Please enter the street and continue.";
        public const string MSG_CHECKEXISTINGWITNESS = "This witness already exists";
        public const string MSG_DELETEINCIDENT = "Do you want to delete the incident?";
        public const string MSG_FILLLOCATION = "Please enter the location and continue.";
        public const string MSG_CLEARSITE = "Do you want to clear the site information?";
        public const string MSG_EDITINCIDENT = "Do you want to view/edit this incident?";
        public const string MSG_CHOOSECOUNTRY = "Please choose the country and continue.";
        public const string MSG_CHECKEXISTINGEMPLOYEE = "This non-employee already exists";
        public const string MSG_CHECKTIME = "Please select the incident time and continue.";
        public const string MSG_WITNESSFIELDVERIFICATION = "Please select any one Witness.";
        public const string MSG_CHECKSEVERITY = "Please select the severity type and continue.";
        public const string MSG_CHECKINCIDENT = "Please choose the incident type and continue.";
        /// <summary>
        /// Same text as ALERT_SAVECHANGES, kept as a separate literal.
        /// </summary>
        public const string MSG_BACKCONFIRMATION = "Do you want to exit without saving your changes?";
        public const string MSG_FILLFIRSTAID = "Please enter the first aid/treatment field and continue.";
        public const string MSG_INCIDENTDESCRIPTION = "Please enter the incident description and continue.";
        public const string MSG_CHECKVALIDTIME = "Time of incident should be lesser than the current time.";
        public const string MSG_REUQESTRESTARTAPPLICATION = "Kindly restart the application to proceed furthure";
        public const string MSG_FILLINJURIESSUSTAINED = "Please enter the injuries sustained field and continue.";
        public const string MSG_NODATAAVAILABLE = "No Data available. Please sync the app for downloading the data.";
        public const string MSG_SYNCINPROGRESS = "Sync in - progress, Please try after the sync process is completed";
        public const string MSG_CHECKEMPLOYE = "Please add the information of affected employee/non-employee and continue.";
        public const string MSG_PHOTOCOUNTREACHED = "Maximum number of photos for this incident reached. Please delete one and retake if necessary";

        //Images
        public const string IMG_SIGNFORMAT = "_Sign.jpg";
        /// <summary>
        /// Like IMG_SIGNFORMAT above, this is a suffix, not a whole name: it begins with an
        /// underscore and ends in ".jpg", so appending it to a base name "abc" gives
        /// "abc_thumb.jpg".
        /// </summary>
        public const string IMG_THUMBFORMAT = "_thumb.jpg";
        /// <summary>
        /// The .png values from here on are complete file names with no folder, unlike the two .jpg
        /// suffixes above.
        /// </summary>
        public const string IMG_RBCHECKED = "rb_checked.png";
        public const string IMG_RBUNCHECKED = "rb_unchecked.png";
        public const string IMG_PROPERTYCOMPLETE = "property_complete.png";
        public const string IMG_PROPERTYINPROGRESS = "property_inprogress.png";

        //Error Messages
        public const string ERR_NORECORDSFOUND = "No Records Found";
        public const string ERR_IMAGENOTDELETED = "Image has not been deleted";
        public const string ERR_IMAGENOTLOADED = "Selected Image has not been loaded";
        public const string ERR_ACCNOTFOUND = "Sorry but that Email address is not recognised";
        public const string ERR_ACCLOCKED = "Password cannot be reset as the account is locked";
        public const string ERR_ACCRETIRED = "Password cannot be reset as the account is retired";
        public const string ERR_CONTROLNOTAVAILABLE = "There are no observations for this asset type";
        public const string ERR_ACCCOULDNOTSEND = "Could not send password reminder, please try again";
        public const string ERR_ACCNEVERBEENSIGNEDIN = "Password cannot be reset as the account has not been activated";
        /// <summary>
        /// The \r\n escapes in this regular string literal split the text into three lines: "Scan
        /// an Asset Barcode ", " or " and " enter search text". The spaces around each break stay
        /// as trailing or leading blanks.
        /// </summary>
        public const string ERR_EMPTYTEXT = "Scan an Asset Barcode \r\n or \r\n enter search text";
        public const string ERR_UPLOADCOMPLETECOURSE = "Error while uploading data, Kindly close and open the training page";
        public const string ERR_GENERALMSG = "Unable to proceed, please try again";

        //Labels
        public const string LABEL_NONE = "NONE";
        public const string LABEL_INFO = "App Info";
        /// <summary>
        /// Takes one argument, the version text, which string.Format places after "Version ".
        /// </summary>
        public const string LABEL_VERSION = "Version {0}";
        public const string LABEL_BTN_OK = "OK";
        public const string LABEL_CANCEL = "CANCEL";
        public const string LABEL_DELETE = "DELETE";
        public const string LABEL_NOAUDITS = "No Tasks at this time";
        public const string LABEL_STATUS_SYNCCOMPLETE = "Up to date";
        public const string LABEL_STATUS_RESTARTAPPLICATION = "Restart Application";
        public const string LABEL_RECOMMENDATION = "Recommendations";
        /// <summary>
        /// LABEL_STATUS_SYNCREQUIREDDOWNLOADS below is this same text followed by a bracketed note,
        /// so a wording change here does not carry over to it.
        /// </summary>
        public const string LABEL_STATUS_SYNCREQUIRED = "Sync required";
        /// <summary>
        /// Same text as NORECOMMENDATION among the messages, and each exists independently.
        /// </summary>
        public const string LABEL_NORECOMMENDATION = "No Recommendations";
        public const string LABEL_STATUS_SYNCINPROGRESS = "Synchronising...";
        public const string LABEL_STATUS_SYNCREQUIREDDOWNLOADS = "Sync required (new Tasks available)";

        //Asset - Result
        public const string AUDIT_INCOMPLETE = "AUDIT INCOMPLETE";
        /// <summary>
        /// These result texts are all upper case, so an ordinal equality test against "Audit
        /// Completed" is false. Matching them needs the exact casing or a case-insensitive
        /// comparison.
        /// </summary>
        public const string AUDIT_COMPLETED = "AUDIT COMPLETED";
        public const string NO_ACCESS = "NO ACCESS";
        public const string RESERVED = "RESERVED";

        //Menu Items
        public const string MENU_SYNCHRONISE = "Synchronise";
        public const string MENU_SELECTCLIENT = "Select Client";
        public const string MENU_MANAGELOCATIONS = "Manage Locations";
        public const string MENU_RISKASSESSMENTS = "Risk Assessments";
        public const string MENU_MARKNOACCESS = "Mark No Access";
        public const string MENU_TASKSIGNATURE = "Task Signature";
        /// <summary>
        /// Same text as HEADING_ASSETBARCODES, held separately.
        /// </summary>
        public const string MENU_ASSETBARCODES = "Asset Barcodes";
        public const string MENU_ASSETREGISTER = "Asset Register";
        public const string MENU_SETTINGS = "Settings";
        public const string MENU_SIGNOUT = "Sign Out";
        public const string MENU_BACK = "Back";
        public const string MENU_FOOTER = "Footer";
        public const string MENU_HEADER = "Header";

        /// <summary>
        /// A standard HTTP request header name. Header names are case-insensitive under HTTP, so
        /// this casing carries no meaning on the wire.
        /// </summary>
        public const string HTTP_HEADER_AUTHORIZATION = "Authorization";

        //Counters
        public const int COUNT_BUILDINGMAXPHOTO = 6;
        /// <summary>
        /// Both this limit and COUNT_BUILDINGMAXPHOTO above are 6, but they are independent, so
        /// either can change alone. The matching "maximum reached" alerts name no number.
        /// </summary>
        public const int COUNT_ASSETMAXPHOTO = 6;

        //Barcodes
        public const string NOBARCODE = "No Barcode";

        //Activities
        public const int ACT_LOGINACTIVITY = 1001;
        /// <summary>
        /// Codes are grouped by leading digit: 1001–1008, 2001–2009 (plus 20061) and 3001–3007. All
        /// lie above the SYS_ codes 100–104, so one int can carry either kind without a clash. Each
        /// value must stay unique, because two activities with the same code cannot be told apart
        /// by anything keyed on it.
        /// </summary>
        public const int ACT_PHOTOLISTACTIVITY = 1002;
        public const int ACT_PHOTOVIEWACTIVITY = 1003;
        public const int ACT_NOTESLISTACTIVITY = 1004;
        public const int ACT_NOTEACTIVITY = 1005;
        public const int ACT_BARCODEACTIVITY = 1006;
        public const int ACT_SIGNATUREACTIVITY = 1007;
        public const int ACT_ASSETBARCODESACTIVITY = 1008;
        public const int ACT_MAINACTIVITY = 2001;
        public const int ACT_BUILDINGDETAILSACTIVITY = 2002;
        public const int ACT_BUILDINGASSETSLISTACTIVITY = 2003;
        public const int ACT_BUILDINGAUDITCOMPLETIONACTIVITY = 2004;
        public const int ACT_NOACCESSBUILDINGACTIVITY = 2005;
        public const int ACT_ASSETDETAILSACTIVITY = 2006;
        /// <summary>
        /// Five digits rather than four: the value is ACT_ASSETDETAILSACTIVITY's 2006 followed by a
        /// 1, which keeps it distinct from every other code here.
        /// </summary>
        public const int ACT_ASSETDETAILSACTIVITY_ADDNEW = 20061;
        public const int ACT_OBSERVATIONACTIVITY = 2008;
        public const int ACT_NOACCESSASSETACTIVITY = 2009;
        public const int ACT_LVMASSETCOMPLETIONACTIVITY = 3001;
        public const int ACT_LVMASSETDETAILSACTIVITY = 3002;
        public const int ACT_LVMNOACCESSASSETACTIVITY = 3003;
        public const int ACT_LVMASSETLISTACTIVITY = 3004;
        public const int ACT_LVMBARCODEACTIVITY = 3005;
        public const int ACT_LVMTASKNOACCESSACTIVITY = 3006;
        public const int ACT_LVMASSETREQUESTLISTACTIVITY = 3007;

        //System
        public const int SYS_GPSSETTINGS = 100;
        public const int SYS_REQUESTPERMISSION = 101;
        public const int SYS_ACTIONAPPLICATIONDETAILSSETTINGS = 102;
        public const int SYS_ACTIONIMAGECAPTURE = 103;
        public const int SYS_OPENFILEDIALOG = 104;

        /// <summary>
        /// Always a CR LF pair whatever the platform, unlike Environment.NewLine, which is a single
        /// LF on Unix-like systems.
        /// </summary>
        public const string SYS_NEWLINE = "\r\n";
        /// <summary>
        /// Two CR LF pairs with one space between them, so the blank line in the middle holds a
        /// single space rather than being empty.
        /// </summary>
        public const string SYS_NEWLINES = "\r\n \r\n";

        //Colors
        public const string RAG_GREENCOLOR = "#00AE3F";
        public const string RAG_AMBERCOLOR = "#FFB800";
        public const string RAG_REDCOLOR = "#FF2635";

        //Reports
        public const string WEB_REPORTMETHOD = "POST";
        public const string WEB_REPORTCONTENTTYPE = "application/x-www-form-urlencoded";
        /// <summary>
        /// The bare media type, with no charset parameter.
        /// </summary>
        public const string WEB_CONTENTTYPE_JSON = "application/json";
        /// <summary>
        /// These parameter names differ in casing ("Mandatory" and "IsNameShown" start with a
        /// capital, "mimetype", "data" and "getName" do not), and any exact-match lookup depends on
        /// that casing.
        /// </summary>
        public const string PARAM_MIMETYPE = "mimetype";
        public const string PARAM_MANDATORY = "Mandatory";
        public const string PARAM_ISNAMESHOWN = "IsNameShown";
        public const string PARAM_DATA = "data";

        public const string PARAM_GETNAME = "getName";
        //Regex
        public const string REGEX_NUMBER = "^[0-9]+$";
        /// <summary>
        /// REGEX_NUMBER above accepts one or more ASCII digits only, so "", "-5" and "1.5" all
        /// fail. This pattern is anchored at both ends too. It requires word characters, dots or
        /// hyphens, then '@', then one label of word characters or hyphens, then one or more
        /// suffixes, each a dot followed by two or more word characters. In .NET, \w also matches
        /// non-ASCII letters and digits.
        /// </summary>
        public const string REGEX_EMAIL = @"^([\w\.\-]+)@([\w\-]+)((\.(\w){2,})+)$";
        /// <summary>
        /// Two alternatives. The first takes only upper-case letters: a letter, a digit, a digit or
        /// W, an optional space or hyphen, and four letters or digits. The second gives both cases
        /// in every class. It takes a fixed form spelled GIR 0AA in any case, or an outward part of
        /// letters and digits, any number of spaces, and a digit followed by two letters from a
        /// restricted set.
        /// </summary>
        public const string REGEX_POSTCODE = @"^(([AC-FHKNPRTV-Y]{1}[0-9]{1}[0-9W]{1}[ \-]?[0-9AC-FHKNPRTV-Y]{4})|((([gG][iI][rR] {0,}0[aA]{2})|((([a-pr-uwyzA-PR-UWYZ][a-hk-yA-HK-Y]?[0-9][0-9]?)|(([a-pr-uwyzA-PR-UWYZ][0-9][a-hjkstuwA-HJKSTUW])|([a-pr-uwyzA-PR-UWYZ][a-hk-yA-HK-Y][0-9][abehmnprv-yABEHMNPRV-Y]))) {0,}[0-9][abd-hjlnp-uw-zABD-HJLNP-UW-Z]{2}))))$";



        /// <summary>
        /// A retention period in days. Expressed in minutes with ONEDAYMINUTES it is 30 × 1440 =
        /// 43200.
        /// </summary>
        public const int CLEANINGBACKUPDATA_DAYS = 30;
        /// <summary>
        /// 24 hours × 60 minutes = 1440, so multiplying a day count by this gives minutes.
        /// </summary>
        public const int ONEDAYMINUTES = 1440;

        //Web
        public const string WEB_ELEARNINGURL = "Account/TakeCourseByUserID/?courseID={0}&userEmail={1}&isFromMobile=true";

        public const int API_ERRCODE_NOTIFICATIONPERMISSION = 2831;
    }

}
