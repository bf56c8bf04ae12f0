-- Schema of the back office's SQLite database (App_Data/Fenvoria.db); one table per entity of Models/Entities.cs.

CREATE TABLE GF_AdminUsers (
    ID INTEGER PRIMARY KEY AUTOINCREMENT,
    UserName TEXT,
    Password TEXT,
    FirstName TEXT,
    LastName TEXT,
    Email TEXT,
    Image TEXT,
    Type TEXT,
    RoleId INTEGER,
    CourseId INTEGER,
    Status TEXT,
    LoginAttempt INTEGER,
    LastLoginAttempt DATETIME,
    LastLogin DATETIME,
    LastLoginIP TEXT,
    IsOnline BIT,
    LastActivity DATETIME,
    Latitude TEXT,
    Longitude TEXT,
    CreatedOn DATETIME
);

CREATE TABLE GF_Roles (
    ID INTEGER PRIMARY KEY AUTOINCREMENT,
    Name TEXT,
    CourseID INTEGER,
    Status TEXT,
    CreatedOn DATETIME
);

CREATE TABLE GF_Modules (
    ID INTEGER PRIMARY KEY AUTOINCREMENT,
    Name TEXT,
    Url TEXT,
    GroupId INTEGER
);

CREATE TABLE GF_Modules_Group (
    MD_Id INTEGER PRIMARY KEY AUTOINCREMENT,
    GroupName TEXT
);

CREATE TABLE GF_RoleModules (
    ID INTEGER PRIMARY KEY AUTOINCREMENT,
    RoleId INTEGER NOT NULL,
    ModuleId INTEGER NOT NULL,
    ReadFlag BIT NOT NULL,
    AddFlag BIT NOT NULL,
    UpdateFlag BIT NOT NULL,
    DeleteFlag BIT NOT NULL
);

CREATE TABLE GF_Settings (
    ID INTEGER PRIMARY KEY AUTOINCREMENT,
    CourseID INTEGER,
    Name TEXT,
    Value TEXT
);

CREATE TABLE GF_CourseInfo (
    ID INTEGER PRIMARY KEY AUTOINCREMENT,
    COURSE_NAME TEXT,
    ADDRESS TEXT,
    CITY_NAME TEXT,
    STATE_NAME TEXT,
    COUNTY_NAME TEXT,
    COUNTRY_NAME TEXT,
    LATITUDE TEXT,
    LONGITUDE TEXT,
    PartnershipStatus TEXT,
    ClubHouseID INTEGER,
    Status TEXT,
    USER_ID INTEGER,
    ATTCHMENT_URL_1 TEXT,
    ATTCHMENT_URL_2 TEXT,
    NO_OF_HOLES INTEGER,
    COURSE_LENGTH TEXT,
    PARKING_DESC TEXT,
    HOLE_CLOSE_MINS INTEGER,
    HOLE_FIRST_LAST_TIME TEXT,
    CHECK_IN_BEFORE_HOURS INTEGER,
    CANCELLATION TEXT,
    HOLE_FIRST_ARRIVAL_TIME DATETIME,
    HOLE_LAST_ARRIVAL_TIME DATETIME,
    IS_IMPORTED INTEGER,
    MAIN_COURSE_ID INTEGER,
    SUB_COURSE_TYPE TEXT,
    SUB_COURSE_BUILDER_ID INTEGER,
    REGULAR_START_DATE DATETIME,
    REGULAR_END_DATE DATETIME,
    REPLAY_START_DATE DATETIME,
    REPLAY_END_DATE DATETIME,
    SUCCESSIVE_START_DATE DATETIME,
    SUCCESSIVE_END_DATE DATETIME,
    PREVILEGE_START_DATE DATETIME,
    PREVILEGE_END_DATE DATETIME,
    CREATED_DATE DATETIME
);

CREATE TABLE GF_CourseBuilder (
    ID INTEGER PRIMARY KEY AUTOINCREMENT,
    CourseID INTEGER NOT NULL,
    Title TEXT,
    BuildBy TEXT,
    CoordinateType TEXT,
    GolferComments TEXT,
    DateFrom DATETIME,
    DateTo DATETIME,
    RecDateDescription TEXT,
    Status TEXT,
    IS_APPROVED BIT,
    USER_ID INTEGER,
    CREATED_DATE DATETIME
);

CREATE TABLE GF_CourseBuilderHolesDetail (
    ID INTEGER PRIMARY KEY AUTOINCREMENT,
    CourseBuilderID INTEGER NOT NULL,
    HoleNumber INTEGER,
    Title TEXT,
    Latitude TEXT,
    Longitude TEXT,
    DragItemType TEXT,
    WhiteTeeYards INTEGER,
    BlueTeeYards INTEGER,
    GoldTeeYards INTEGER,
    BlackTeeYards INTEGER,
    SilverTeeYards INTEGER,
    RedTeeYards INTEGER,
    GreenYards INTEGER,
    Par INTEGER,
    HoleHandicap INTEGER,
    Notes TEXT,
    DateRegularStart DATETIME,
    DateRegularEnd DATETIME,
    DateReplayStart DATETIME,
    DateReplayEnd DATETIME,
    DateSuccessiveStart DATETIME,
    DateSuccessiveEnd DATETIME,
    DateStandardStart DATETIME,
    DateStandardEnd DATETIME,
    DateSpecialStart DATETIME,
    DateSpecialEnd DATETIME,
    DatePrivilageStart DATETIME,
    DatePrivilageEnd DATETIME
);

CREATE TABLE GF_CourseBuilderRecDates (
    ID INTEGER PRIMARY KEY AUTOINCREMENT,
    CourseBuilderId INTEGER,
    CourseId INTEGER,
    RecDate DATETIME,
    Status TEXT
);

CREATE TABLE GF_CourseBuilderExtraPackageInfo (
    ID INTEGER PRIMARY KEY AUTOINCREMENT,
    PackageTitle TEXT,
    MinPlayer INTEGER,
    MaxPlayer INTEGER,
    PackagePrice DECIMAL(18,2)
);

CREATE TABLE GF_PartTime_MemberClosePolicy (
    ID INTEGER PRIMARY KEY AUTOINCREMENT,
    MemberStartDate DATETIME,
    MemberCloseDate DATETIME,
    StartTime TEXT,
    EndTime TEXT,
    AfterDaysStTime TEXT,
    AfterDaysEnTime TEXT
);

CREATE TABLE GF_SMTPSettings (
    ID INTEGER PRIMARY KEY AUTOINCREMENT,
    CourseID INTEGER NOT NULL,
    AdminEmail TEXT,
    FromEmail TEXT,
    ReplyEmail TEXT,
    SMTPHost TEXT,
    SMTPPort INTEGER NOT NULL,
    SMTPUserName TEXT,
    SMTPPassword TEXT,
    EnableSsl BIT NOT NULL,
    EnableTls BIT NOT NULL
);

CREATE TABLE GF_Golfer (
    ID INTEGER PRIMARY KEY AUTOINCREMENT,
    CourseID INTEGER,
    FirstName TEXT,
    LastName TEXT,
    Email TEXT,
    Gender TEXT,
    StreetAddress TEXT,
    Section TEXT,
    City TEXT,
    State TEXT,
    Country TEXT,
    Zip TEXT,
    cartieNo TEXT,
    IsOnline BIT,
    LastActivity DATETIME,
    Latitude TEXT,
    Longitude TEXT,
    IsApprovedForOldCourse INTEGER NOT NULL,
    Status TEXT
);

CREATE TABLE GF_GolferHoleTime (
    ID INTEGER PRIMARY KEY AUTOINCREMENT,
    GolferID INTEGER NOT NULL,
    CourseID INTEGER NOT NULL,
    HoleNumber INTEGER NOT NULL,
    Tee TEXT,
    StartTime DATETIME NOT NULL
);

CREATE TABLE GF_Messages (
    ID INTEGER PRIMARY KEY AUTOINCREMENT,
    MsgFrom INTEGER NOT NULL,
    MsgTo INTEGER NOT NULL,
    Message TEXT,
    IsMessagesFromGolfer BIT NOT NULL,
    IsMessagesToGolfer BIT NOT NULL,
    CreatedDate DATETIME NOT NULL
);

CREATE TABLE ClassHistory (
    ID INTEGER PRIMARY KEY AUTOINCREMENT,
    Type TEXT,
    Description TEXT,
    Action TEXT,
    UserID INTEGER NOT NULL,
    ReferenceID INTEGER NOT NULL,
    CreatedDate DATETIME NOT NULL
);

CREATE TABLE GF_Category (
    ID INTEGER PRIMARY KEY AUTOINCREMENT,
    Name TEXT,
    Type TEXT,
    CourseID INTEGER,
    Status TEXT
);

CREATE TABLE GF_SubCategory (
    ID INTEGER PRIMARY KEY AUTOINCREMENT,
    CategoryID INTEGER NOT NULL,
    Name TEXT,
    Status TEXT
);

CREATE TABLE GF_MenuItems (
    ID INTEGER PRIMARY KEY AUTOINCREMENT,
    SubCategoryID INTEGER NOT NULL,
    Name TEXT,
    Amount DECIMAL(18,2),
    Status TEXT
);

CREATE TABLE GF_MenuItemOption (
    ID INTEGER PRIMARY KEY AUTOINCREMENT,
    MenuItemID INTEGER NOT NULL,
    CourseID INTEGER,
    Name TEXT,
    Status TEXT
);

CREATE TABLE GF_CourseFoodItem (
    ID INTEGER PRIMARY KEY AUTOINCREMENT,
    CourseID INTEGER NOT NULL
);

CREATE TABLE GF_CourseFoodItemDetail (
    ID INTEGER PRIMARY KEY AUTOINCREMENT,
    CourseFoodItemID INTEGER NOT NULL,
    MenuItemID INTEGER NOT NULL,
    IsActive BIT,
    Quantity INTEGER,
    CostPrice DECIMAL(18,2),
    Price DECIMAL(18,2)
);

CREATE TABLE GF_CourseFoodItemOption (
    ID INTEGER PRIMARY KEY AUTOINCREMENT,
    MenuOptionID INTEGER NOT NULL,
    CourseID INTEGER,
    IsActive BIT
);

CREATE TABLE GF_PromoCode (
    ID INTEGER PRIMARY KEY AUTOINCREMENT,
    CourseID INTEGER,
    PromoCode TEXT,
    Name TEXT,
    Description TEXT,
    Discount DECIMAL(18,2),
    DiscountType TEXT,
    ReferenceType TEXT,
    ReferenceID INTEGER,
    ValidFrom DATETIME,
    ExpiryDate DATETIME,
    PromoPicLink TEXT,
    NoOfUseEveryUser INTEGER,
    IsUserCanShare BIT,
    ValidityType TEXT,
    ValidityOption TEXT,
    IsOneTimeUse BIT,
    IsUsed BIT,
    GolferID INTEGER,
    OrderID INTEGER,
    IsDeleted BIT,
    Status TEXT,
    CreatedDate DATETIME
);

CREATE TABLE GF_Order (
    ID INTEGER PRIMARY KEY AUTOINCREMENT,
    GolferID INTEGER,
    CourseID INTEGER,
    PromoCodeId INTEGER,
    OrderDate DATETIME,
    CreatedDate DATETIME,
    OrderType TEXT,
    PaymentType TEXT,
    MemberShipID TEXT,
    BT_TransId TEXT,
    TaxAmount DECIMAL(18,2),
    GolferPlatformFee DECIMAL(18,2),
    DiscountAmt DECIMAL(18,2),
    GrandTotal DECIMAL(18,2),
    IsAccepted BIT,
    IsReady BIT,
    IsPickup BIT,
    IsDelivered BIT,
    CartieId INTEGER,
    KitchenId INTEGER,
    ProShopID INTEGER
);

CREATE TABLE GF_OrderDetails (
    ID INTEGER PRIMARY KEY AUTOINCREMENT,
    OrderID INTEGER NOT NULL,
    MenuItemID INTEGER NOT NULL,
    UnitPrice DECIMAL(18,2),
    Quantity INTEGER
);

CREATE TABLE GF_OrderMenuOptionDetail (
    ID INTEGER PRIMARY KEY AUTOINCREMENT,
    OrderDetailID INTEGER NOT NULL,
    MenuOptionName TEXT
);

CREATE TABLE GF_OrderRefund (
    ID INTEGER PRIMARY KEY AUTOINCREMENT,
    OrderId INTEGER NOT NULL,
    RefundType TEXT,
    RefundAmount DECIMAL(18,2),
    CreatedBy INTEGER,
    CreatedDate DATETIME
);

CREATE TABLE GF_RefundRequest (
    ID INTEGER PRIMARY KEY AUTOINCREMENT,
    OrderId INTEGER NOT NULL,
    CourseFeeAmt DECIMAL(18,2),
    MemberFeeAmt DECIMAL(18,2),
    DiscountAmt DECIMAL(18,2),
    RespondDate DATETIME
);

-- The modules that ModuleValues names, each with the page it opens.
INSERT INTO GF_Modules (Name, Url) VALUES
    ('All Rights', 'Dashboard'),
    ('Role', 'RoleList'),
    ('User', 'UserList'),
    ('Course', 'CoursesUpdate'),
    ('Manage Settings', 'CoursesUpdate'),
    ('Active Orders', 'ViewOrderList'),
    ('Promo Code', 'PromoCodeList'),
    ('Manage Food Items', 'MenuItemList'),
    ('Gopher View', 'ViewGolfersOnMap'),
    ('Course Builder', 'CourseBuilder'),
    ('SMTP', 'SMTPDetails'),
    ('Message Center', 'MessagingCenterList');
