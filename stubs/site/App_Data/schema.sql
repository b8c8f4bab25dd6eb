-- Stand-in host's tables (SQLite), as the host stand-in's EF6 model maps them.
CREATE TABLE Site (SiteID INTEGER PRIMARY KEY AUTOINCREMENT, Name nvarchar);
CREATE TABLE "User" (UserID INTEGER PRIMARY KEY AUTOINCREMENT, UserName nvarchar, FirstName nvarchar, LastName nvarchar,
    Email nvarchar, Roles nvarchar, RestrictedSpecialist bit NOT NULL DEFAULT 0, AuthToken nvarchar);
CREATE TABLE UserSite (User_UserID int NOT NULL REFERENCES "User", Site_SiteID int NOT NULL REFERENCES Site,
    PRIMARY KEY (User_UserID, Site_SiteID));
CREATE TABLE PhoneNumber (PhoneNumberID INTEGER PRIMARY KEY AUTOINCREMENT, Number nvarchar, User_UserID int REFERENCES "User");
CREATE TABLE Address (AddressID INTEGER PRIMARY KEY AUTOINCREMENT, Street nvarchar, City nvarchar, User_UserID int REFERENCES "User");
CREATE TABLE Patient (PatientID INTEGER PRIMARY KEY AUTOINCREMENT, VisibleID nvarchar, SPatientID nvarchar, FirstName nvarchar,
    LastName nvarchar, DateOfBirth datetime, Gender nvarchar, CreatedDt datetime, UpdatedDt datetime,
    Site_SiteID int REFERENCES Site, Author_UserID int REFERENCES "User");
CREATE TABLE Specialty (SpecialtyID INTEGER PRIMARY KEY AUTOINCREMENT, Name nvarchar, CreatedDt datetime, UpdatedDt datetime);
CREATE TABLE Referral (ReferralID INTEGER PRIMARY KEY AUTOINCREMENT, SecondaryID nvarchar, Summary nvarchar, Body nvarchar,
    Urgency int NOT NULL, ClinicLocation nvarchar, Ready bit NOT NULL, isPublic bit NOT NULL, CreatedDt datetime, UpdatedDt datetime,
    Author_UserID int REFERENCES "User", Patient_PatientID int REFERENCES Patient, Specialty_SpecialtyID int REFERENCES Specialty);
CREATE TABLE Doctor (DoctorID INTEGER PRIMARY KEY AUTOINCREMENT, User_UserID int REFERENCES "User",
    Referral_ReferralID int REFERENCES Referral, Specialty_SpecialtyID int REFERENCES Specialty);
CREATE TABLE PAssembly (PAssemblyID INTEGER PRIMARY KEY AUTOINCREMENT, DLL nvarchar, Namespece nvarchar, DbContextClass nvarchar,
    FormClass nvarchar);
CREATE TABLE PRelationship (PRelationshipID INTEGER PRIMARY KEY AUTOINCREMENT, Table1 nvarchar, Table1Field nvarchar,
    Table2 nvarchar, Table2Field nvarchar, PAssembly_PAssemblyID int REFERENCES PAssembly);
CREATE TABLE DocumentType (DocumentTypeID INTEGER PRIMARY KEY AUTOINCREMENT, Name nvarchar, GUID nvarchar, isPlugin bit NOT NULL,
    ViewPageName nvarchar, LargeIcon nvarchar, ParentIDType nvarchar, CreatedDt datetime, UpdatedDt datetime,
    PAssembly_PAssemblyID int REFERENCES PAssembly);
CREATE TABLE Document (DocumentID INTEGER PRIMARY KEY AUTOINCREMENT, FileName nvarchar, Description nvarchar, CreatedDt datetime,
    UpdatedDt datetime, Referral_ReferralID int REFERENCES Referral, Patient_PatientID int REFERENCES Patient,
    Author_UserID int REFERENCES "User", DocumentType_DocumentTypeID int REFERENCES DocumentType);
CREATE TABLE Comment (CommentID INTEGER PRIMARY KEY AUTOINCREMENT, Text nvarchar, Document_DocumentID int REFERENCES Document);
CREATE TABLE ePatientLookup (ePatientLookupID INTEGER PRIMARY KEY AUTOINCREMENT, OMANGID nvarchar, PatientName nvarchar,
    DOB datetime, FacilityNumber nvarchar);
CREATE TABLE SigRConnection (SigRConnectionID INTEGER PRIMARY KEY AUTOINCREMENT, ConnectionId nvarchar, DashGroup nvarchar,
    User_UserID int REFERENCES "User");
CREATE TABLE AuditParams (AuditParamsID INTEGER PRIMARY KEY AUTOINCREMENT, Action nvarchar, Source nvarchar, CUID int NOT NULL,
    CUUsername nvarchar, SiteID int NOT NULL, SiteName nvarchar, PatientID int NOT NULL, PatientVisibleID nvarchar,
    ReferralID int NOT NULL, ReferralVisibleID nvarchar, ObjectType nvarchar, ObjectID int NOT NULL, ObjectAddtnl nvarchar);
