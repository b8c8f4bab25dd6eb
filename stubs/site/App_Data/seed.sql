-- Stand-in host's seed: two sites, a service admin, a clinician at each site, a restricted
-- specialist, a user with no sites, a patient at each site, a referral, a patient look-up row and
-- dashboard connections.
INSERT INTO Site (SiteID, Name) VALUES (1, 'Gaborone Clinic'), (2, 'Francistown Clinic');
INSERT INTO "User" (UserID, UserName, FirstName, LastName, Email, Roles, RestrictedSpecialist, AuthToken) VALUES
    (1, 'admin', 'Ada', 'Admin', 'admin@example.org', 'ServiceAdmin', 0, 'token-admin'),
    (2, 'clinician1', 'Neo', 'Kgosi', 'neo.kgosi@example.org', 'Clinician', 0, 'token-clinician1'),
    (3, 'clinician2', 'Lesedi', 'Tau', 'lesedi.tau@example.org', 'Clinician', 0, 'token-clinician2'),
    (4, 'specialist', 'Kabo', 'Dintwe', 'kabo.dintwe@example.org', 'Specialist', 1, 'token-specialist'),
    (5, 'nosites', 'Mpho', 'Sello', 'mpho.sello@example.org', 'Clinician', 0, 'token-nosites');
INSERT INTO UserSite (User_UserID, Site_SiteID) VALUES (1, 1), (2, 1), (3, 2), (4, 1);
INSERT INTO PhoneNumber (Number, User_UserID) VALUES ('+267 71 000 001', 2), ('+267 39 000 002', 2);
INSERT INTO Address (Street, City, User_UserID) VALUES ('Plot 12, Nyerere Drive', 'Gaborone', 2);
INSERT INTO Patient (PatientID, VisibleID, SPatientID, FirstName, LastName, DateOfBirth, Gender, CreatedDt, UpdatedDt, Site_SiteID, Author_UserID) VALUES
    (1, 'P-1001', 'GC-1001', 'Jane', 'Molefe', '1980-03-02 00:00:00', 'F', '2024-01-05 09:00:00', '2024-01-05 09:00:00', 1, 2),
    (2, 'P-2001', 'FC-2001', 'Mary', 'Phiri', '1975-11-20 00:00:00', 'F', '2024-01-06 09:00:00', '2024-01-06 09:00:00', 2, 3);
INSERT INTO Referral (ReferralID, SecondaryID, Summary, Body, Urgency, ClinicLocation, Ready, isPublic, CreatedDt, UpdatedDt, Author_UserID, Patient_PatientID) VALUES
    (1, 'R-1001', 'VIA positive, large lesion', 'Referred for colposcopy.', 2, 'Gaborone Clinic', 1, 0, '2024-01-05 10:00:00', '2024-01-05 10:00:00', 2, 1);
INSERT INTO ePatientLookup (OMANGID, PatientName, DOB, FacilityNumber) VALUES ('OM-900100', 'Boitumelo K Seretse', '1985-04-12 00:00:00', 'GC-5521');
INSERT INTO SigRConnection (ConnectionId, DashGroup, User_UserID) VALUES
    ('conn-wrihc-clinician1', 'tabWRIHC', 2), ('conn-wrihc-clinician2', 'tabWRIHC', 3), ('conn-wratm-clinician1', 'tabWRATM', 2), ('conn-ur-clinician1', 'tabUR', 2),
    ('conn-ur-clinician2', 'tabUR', 3), ('conn-ur-specialist', 'tabUR', 4);
