using System;
using System.Linq;

namespace ManagementLib
{
    /// <summary>
    /// Class containing constants of all queries
    /// <para>Contains database creation, queries for Categories, Categoriy-Groups and Databases</para> 
    /// </summary>
    public class Queries
    {

        // Queries to transfer Attributes
        public const string NewAttTmpTblMSSQL = @"CREATE TABLE Attribute_New(
	                                            InternalID INT IDENTITY(1,1),
	                                            ID char(36) NOT NULL,
	                                            Name varchar(255) NOT NULL,
	                                            Description varchar(255),
	                                            Type varchar(255) NOT NULL,
	                                            DefaultValue varchar(255),
	                                            Visible char(3) NOT NULL,
	                                            Deleted bit NOT NULL,
	                                            CreationDate datetime NOT NULL,
	                                            CreationUser char(36) NOT NULL,
	                                            ModifyDate datetime,
	                                            ModifyUser char(36),
	                                            Required bit NOT NULL,
	                                            PRIMARY KEY (InternalID)
                                            );";

        /// <summary>
        /// MySQL version of the `Attribute_New` script. It has the same column names and order as
        /// `NewAttTmpTblMSSQL` and as the `Attribute` table in `MySQLMetadataQuery`, so data can be
        /// moved column by column between them. `AUTO_INCREMENT` replaces `IDENTITY(1,1)`, and
        /// MySQL accepts it only because `InternalID` is also declared as the primary key. The
        /// `datetime(3)` columns keep milliseconds, which a plain MySQL datetime would drop.
        /// </summary>
        public const string NewAttTmpTblMYSQL = @"CREATE TABLE Attribute_New(
	                                            InternalID INT NOT NULL AUTO_INCREMENT,
                                                ID char(36) NOT NULL,
                                                Name varchar(255) NOT NULL,
                                                Description varchar(255),
                                                Type varchar(255) NOT NULL,
                                                DefaultValue varchar(255),
                                                Visible char(3) NOT NULL,
                                                Deleted bit NOT NULL,
                                                CreationDate datetime(3) NOT NULL,
                                                CreationUser char(36) NOT NULL,
                                                ModifyDate datetime(3),
                                                ModifyUser char(36),
                                                Required bit NOT NULL,
                                                PRIMARY KEY(InternalID)
                                            );";


        // Queries to transfer Categories
        public const string NewCatTmpTblMSSQL = @"CREATE TABLE Category_New(
                                                InternalID INT IDENTITY(1,1),
                                                ID char(36) NOT NULL,
                                                Name varchar(255) NOT NULL,
                                                Description varchar(255),
                                                Deleted bit NOT NULL,
                                                CreationDate datetime NOT NULL,
                                                CreationUser char(36) NOT NULL,
                                                ModifyDate datetime,
                                                ModifyUser char(36),
                                                RetentionYears int,
                                                DocDisplayName varchar(255),
                                                DelDocfinal bit,
                                                DelDocRecBin bit,
                                                RetentionBase char(36) NOT NULL DEFAULT 'CreationDate',
                                                PRIMARY KEY (InternalID)
                                            );";

        /// <summary>
        /// MySQL version of the `Category_New` script, with the same columns in the same order as
        /// the `Category` table in `MySQLMetadataQuery`. This includes `RetentionBase`, which is
        /// NOT NULL and defaults to `'CreationDate'`, so an insert that leaves it out still
        /// succeeds. Because the column is char(36), the stored value is padded with spaces to 36
        /// characters, and MySQL removes the trailing pad when the value is read back by default.
        /// `datetime(3)` keeps millisecond precision on the date columns.
        /// </summary>
        public const string NewCatTmpTblMYSQL = @"CREATE TABLE Category_New(
                                                InternalID INT NOT NULL AUTO_INCREMENT,
                                                ID char(36) NOT NULL,
                                                Name varchar(255) NOT NULL,
                                                Description varchar(255),
                                                Deleted bit NOT NULL,
                                                CreationDate datetime(3) NOT NULL,
                                                CreationUser char(36) NOT NULL,
                                                ModifyDate datetime(3),
                                                ModifyUser char(36),
                                                RetentionYears int,
                                                DocDisplayName varchar(255),
                                                DelDocFinal bit,
                                                DelDocRecBin bit,
                                                RetentionBase char(36) NOT NULL DEFAULT 'CreationDate',
                                                PRIMARY KEY(InternalID)
                                            );";

        // Queries to transfer Documents
        public const string NewDocTmpTblMSSQL = @"CREATE TABLE Document_New(
                                                InternalID INT IDENTITY(1,1),
                                                ID char(36) NOT NULL,
                                                Name varchar(255) NOT NULL,
                                                CategoryID char(36),
                                                ArchivingDate datetime,
                                                RetentionDate datetime,
                                                BinaryDataID char(36) NOT NULL,
                                                MetaID char(36) NOT NULL,
                                                Deleted bit NOT NULL,
                                                CreationDate datetime NOT NULL,
                                                CreationUser char(36) NOT NULL,
                                                ModifyDate datetime,
                                                ModifyUser char(36),
                                                Archived bit NOT NULL,
                                                PRIMARY KEY (InternalID)
                                            );";

        /// <summary>
        /// MySQL version of the `Document_New` script, matching `NewDocTmpTblMSSQL` column for
        /// column. It has one column fewer than the `Document` table in both metadata scripts,
        /// because it has no `UploadStatus`, so copying rows from `Document_New` into `Document` by
        /// position needs an explicit column list. There `UploadStatus` then takes its default of
        /// 0. As in the other MySQL scripts, `InternalID` auto-increments as the primary key and
        /// every datetime column keeps milliseconds.
        /// </summary>
        public const string NewDocTmpTblMYSQL = @"CREATE TABLE Document_New(
                                                InternalID INT NOT NULL AUTO_INCREMENT,
                                                ID char(36) NOT NULL,
                                                Name varchar(255) NOT NULL,
                                                CategoryID char(36),
                                                ArchivingDate datetime(3),
                                                RetentionDate datetime(3),
                                                BinaryDataID char(36) NOT NULL,
                                                MetaID char(36) NOT NULL,
                                                Deleted bit NOT NULL,
                                                CreationDate datetime(3) NOT NULL,
                                                CreationUser char(36) NOT NULL,
                                                ModifyDate datetime(3),
                                                ModifyUser char(36),
                                                Archived bit NOT NULL,
                                                PRIMARY KEY(InternalID)
                                            );";


        /// <summary>
        /// Query that creates all customerdatabase tables independant of mssql/mysql
        /// </summary>
        public static string CreateTableQuery = @"CREATE TABLE AttributeValue_Date(
                                                    AttributeID char(36) NOT NULL,
                                                    DocumentID char(36),
                                                    AttributeValue date
                                                );

                                                CREATE TABLE AttributeValue_Double(
                                                    AttributeID char(36) NOT NULL,
                                                    DocumentID char(36),
                                                    AttributeValue DECIMAL(20,2)
                                                );

                                                CREATE TABLE AttributeValue_Int(
                                                    AttributeID char(36) NOT NULL,
                                                    DocumentID char(36),
                                                    AttributeValue int
                                                );

                                                CREATE TABLE AttributeValue_String(
                                                    AttributeID char(36) NOT NULL,
                                                    DocumentID char(36),
                                                    AttributeValue varchar(255)
                                                );

                                                CREATE TABLE AttributeValue_Bool(
                                                    AttributeID char(36) NOT NULL,
                                                    DocumentID char(36),
                                                    AttributeValue bit
                                                );

                                                CREATE TABLE AttributeValue_Memo(
                                                    AttributeID char(36) NOT NULL,
                                                    DocumentID char(36),
                                                    AttributeValue varchar(255)
                                                );

                                                CREATE TABLE AttributeValue_List(
                                                    AttributeID char(36) NOT NULL,
                                                    DocumentID char(36),
                                                    AttributeValue varchar(255)
                                                );

                                                CREATE TABLE AttributeValue_MultiValue(
                                                    AttributeID char(36) NOT NULL,
                                                    DocumentID char(36),
                                                    AttributeValue varchar(255)
                                                );

                                                CREATE TABLE Category_Attribute(
                                                    AttributeID char(36) NOT NULL,
                                                    CategoryID char(36) NOT NULL
                                                );
                                                
                                                CREATE TABLE Attribute_Order(
                                                    CategoryID char(36) NOT NULL,
                                                    AttributeOrder char(255) NOT NULL
                                                );

                                                CREATE TABLE DocumentAttributeHistory(
                                                    ActionID char(36) NOT NULL,
                                                    AttributeID char(36) NOT NULL,
                                                    oldValue varchar(255),
                                                    newValue varchar(255),
                                                    oldID char(36)
                                                );

                                                CREATE TABLE DocumentBinaryVersion (
                                                    DocumentID char(36) NOT NULL,
                                                    BinaryDataID char(36) NOT NULL,
                                                    DocumentVersion smallint NOT NULL,
                                                    CreationTime datetime NOT NULL,
                                                    CreationUser char(36) NOT NULL
                                                );

                                                CREATE TABLE DocumentCategoryHistory (
                                                    ActionID char(36) NOT NULL,
                                                    OldCategoryID char(36) NOT NULL,
                                                    NewCategoryID char(36) NOT NULL
                                                );";

        /// <summary>
        /// Query that creates all metadata tables in MSSQL DBM
        /// </summary>
        public static string MSSQLMetadataQuery = @"CREATE TABLE DocumentBinaryMetadata(
                                                    MetaID char(36) NOT NULL,
                                                    BinaryDataID char(36) NOT NULL,
                                                    HashValue varbinary(128) NOT NULL,
                                                    HashDate datetime NOT NULL,
                                                    BinaryFileName nvarchar(255) NOT NULL,
                                                    BinaryFileSize bigint NOT NULL,
                                                    CreationDate datetime NOT NULL,
                                                    CreationUser char(36) NOT NULL,
                                                    PRIMARY KEY (MetaID)
                                                );

                                                CREATE TABLE DocumentHistory(
                                                    DocumentID char(36) NOT NULL, 
                                                    Action varchar(40) NOT NULL, 
                                                    ActionID char(36) NOT NULL,
                                                    UserID char(36) NOT NULL, 
                                                    Time datetime NOT NULL
                                                );

                                                CREATE TABLE AttributeValue_DateTime(
                                                    AttributeID char(36) NOT NULL,
                                                    DocumentID char(36),
                                                    AttributeValue datetime
                                                );

                                                CREATE TABLE Document(
                                                    InternalID INT IDENTITY(1,1),
                                                    ID char(36) NOT NULL,
                                                    Name varchar(255) NOT NULL,
                                                    CategoryID char(36),
                                                    ArchivingDate datetime,
                                                    RetentionDate datetime,
                                                    BinaryDataID char(36) NOT NULL,
                                                    MetaID char(36) NOT NULL,
                                                    Deleted bit NOT NULL,
                                                    CreationDate datetime NOT NULL,
                                                    CreationUser char(36) NOT NULL,
                                                    ModifyDate datetime,
                                                    ModifyUser char(36),
                                                    Archived bit NOT NULL,
                                                    UploadStatus bit DEFAULT 0, 
                                                    PRIMARY KEY (InternalID)
                                                );

                                                CREATE TABLE CategoryGroup(
	                                                CGroupID char(36) NOT NULL PRIMARY KEY,
	                                                CGroupName varchar(255) NOT NULL,
                                                    CGroupOrder smallint
                                                );

                                                INSERT INTO CategoryGroup VALUES
                                                ('00000000-0000-0000-0000-000000000001', 'Default', 0);

                                                CREATE TABLE CategoryGroup_Category(
                                                    CGroupID char(36) NOT NULL,
                                                    CategoryID char(36) NOT NULL,
                                                    CGOrder smallint
                                                );

                                                CREATE TABLE Category(
                                                    InternalID INT IDENTITY(1,1),
                                                    ID char(36) NOT NULL,
                                                    Name varchar(255) NOT NULL,
                                                    Description varchar(255),
                                                    Deleted bit NOT NULL,
                                                    CreationDate datetime NOT NULL,
                                                    CreationUser char(36) NOT NULL,
                                                    ModifyDate datetime,
                                                    ModifyUser char(36),
                                                    RetentionYears int,
                                                    DocDisplayName varchar(255),
                                                    DelDocFinal bit,
                                                    DelDocRecBin bit,
                                                    RetentionBase char(36) NOT NULL DEFAULT 'CreationDate',
                                                    PRIMARY KEY (InternalID)
                                                );

                                                CREATE TABLE Attribute (
                                                    InternalID INT IDENTITY(1,1),
	                                                ID char(36) NOT NULL,
	                                                Name varchar(255) NOT NULL,
	                                                Description varchar(255),
	                                                Type varchar(255) NOT NULL,
	                                                DefaultValue varchar(255),
	                                                Visible char(3) NOT NULL,
	                                                Deleted bit NOT NULL,
	                                                CreationDate datetime NOT NULL,
	                                                CreationUser char(36) NOT NULL,
	                                                ModifyDate datetime,
	                                                ModifyUser char(36),
	                                                Required bit NOT NULL,
	                                                PRIMARY KEY (InternalID)
                                                );


                                                CREATE Table DocumentAnnotation(
                                                    AnnotationID char(36) NOT NULL PRIMARY KEY,
                                                    DocumentID char(36) NOT NULL,
	                                                DocumentVersion smallint NOT NULL,
                                                    StampID char(36),
	                                                Author varchar(55),
	                                                Content varchar(max),
	                                                PageIndex smallint NOT NULL,
	                                                AnnotationDate DateTime,
	                                                LastScale smallint,
	                                                zIndex int,
	                                                AnnotationType varchar(55) NOT NULL,
	                                                PDFPoint0 DECIMAL(20,8),
	                                                PDFPoint1 DECIMAL(20,8),
	                                                PDFPoint2 DECIMAL(20,8),
	                                                PDFPoint3 DECIMAL(20,8),
	                                                HTMLCoord0 DECIMAL(20,8),
	                                                HTMLCoord1 DECIMAL(20,8),
	                                                HTMLCoord2 DECIMAL(20,8),
	                                                HTMLCoord3 DECIMAL(20,8)
                                                );

                                                CREATE TABLE SearchConfig (
                                                    UserID char(36) NOT NULL,
                                                    Data varbinary(max) NOT NULL
                                                );

                                                CREATE TABLE SearchTemplate (
                                                    TemplateID char(36) NOT NULL,
                                                    Name varchar(55) NOT NULL,
                                                    UserID char(36),
                                                    Data varbinary(max) NOT NULL
                                                );

                                                CREATE TABLE DynPermTemplate (
                                                    TemplateID char(36) NOT NULL,
                                                    Name varchar(55) NOT NULL,
                                                    Data varbinary(max) NOT NULL
                                                );

                                                CREATE TABLE UserConfig (
                                                    UserID char(36) NOT NULL,
                                                    ColumnConfig varbinary(max) NULL,
                                                    CGVisibility varbinary(max) NULL,
                                                    SearchConfig varbinary(max) NULL
                                                );";


        /// <summary>
        /// Query that creates all metadata tables in MYSQL DBM
        /// </summary>
        public static string MySQLMetadataQuery = @"CREATE TABLE DocumentBinaryMetadata(
                                                    MetaID char(36) NOT NULL,
                                                    BinaryDataID char(36) NOT NULL,
                                                    HashValue varbinary(128) NOT NULL,
                                                    HashDate datetime NOT NULL,
                                                    BinaryFileName varchar(255) NOT NULL,
                                                    BinaryFileSize bigint NOT NULL,
                                                    CreationDate datetime NOT NULL,
                                                    CreationUser char(36) NOT NULL,
                                                    PRIMARY KEY (MetaID)
                                                );

                                                CREATE TABLE DocumentHistory(
                                                    DocumentID char(36) NOT NULL, 
                                                    Action varchar(40) NOT NULL, 
                                                    ActionID char(36) NOT NULL,
                                                    UserID char(36) NOT NULL, 
                                                    Time datetime(3) NOT NULL
                                                ); 

                                                CREATE TABLE AttributeValue_DateTime(
                                                    AttributeID char(36) NOT NULL,
                                                    DocumentID char(36),
                                                    AttributeValue datetime(3)
                                                );

                                                CREATE TABLE Document(
                                                    InternalID INT NOT NULL AUTO_INCREMENT,
                                                    ID char(36) NOT NULL,
                                                    Name varchar(255) NOT NULL,
                                                    CategoryID char(36),
                                                    ArchivingDate datetime(3),
                                                    RetentionDate datetime(3),
                                                    BinaryDataID char(36) NOT NULL,
                                                    MetaID char(36) NOT NULL,
                                                    Deleted bit NOT NULL,
                                                    CreationDate datetime(3) NOT NULL,
                                                    CreationUser char(36) NOT NULL,
                                                    ModifyDate datetime(3),
                                                    ModifyUser char(36),
                                                    Archived bit NOT NULL,
                                                    UploadStatus bit DEFAULT 0,
                                                    PRIMARY KEY(InternalID)
                                                );

                                                CREATE TABLE CategoryGroup(
	                                                CGroupID char(36) NOT NULL,
	                                                CGroupName varchar(255) NOT NULL,
                                                    CGroupOrder smallint,
                                                    PRIMARY KEY(CGroupID)
                                                );

                                                INSERT INTO CategoryGroup VALUES
                                                ('00000000-0000-0000-0000-000000000001', 'Default', 0);

                                                CREATE TABLE CategoryGroup_Category(
                                                    CGroupID char(36) NOT NULL,
                                                    CategoryID char(36) NOT NULL,
                                                    CGOrder smallint
                                                );

                                                CREATE TABLE Category(
                                                    InternalID INT NOT NULL AUTO_INCREMENT,
                                                    ID char(36) NOT NULL,
                                                    Name varchar(255) NOT NULL,
                                                    Description varchar(255),
                                                    Deleted bit NOT NULL,
                                                    CreationDate datetime(3) NOT NULL,
                                                    CreationUser char(36) NOT NULL,
                                                    ModifyDate datetime(3),
                                                    ModifyUser char(36),
                                                    RetentionYears int,
                                                    DocDisplayName varchar(255),
                                                    DelDocFinal bit,
                                                    DelDocRecBin bit,
                                                    RetentionBase char(36) NOT NULL DEFAULT 'CreationDate',
                                                    PRIMARY KEY(InternalID)
                                                );

                                                CREATE TABLE Attribute (
                                                    InternalID INT NOT NULL AUTO_INCREMENT,
                                                    ID char(36) NOT NULL,
                                                    Name varchar(255) NOT NULL,
                                                    Description varchar(255),
                                                    Type varchar(255) NOT NULL,
                                                    DefaultValue varchar(255),
                                                    Visible char(3) NOT NULL,
                                                    Deleted bit NOT NULL,
                                                    CreationDate datetime(3) NOT NULL,
                                                    CreationUser char(36) NOT NULL,
                                                    ModifyDate datetime(3),
                                                    ModifyUser char(36),
                                                    Required bit NOT NULL,
                                                    PRIMARY KEY(InternalID)
                                                );

                                                CREATE Table DocumentAnnotation(
                                                    AnnotationID char(36) NOT NULL PRIMARY KEY,
                                                    DocumentID char(36) NOT NULL,
	                                                DocumentVersion smallint NOT NULL,
                                                    StampID char(36),
	                                                Author varchar(55),
	                                                Content varchar(5000),
	                                                PageIndex smallint NOT NULL,
	                                                AnnotationDate DateTime,
	                                                LastScale smallint,
	                                                zIndex int,
	                                                AnnotationType varchar(55) NOT NULL,
	                                                PDFPoint0 DECIMAL(20,8),
	                                                PDFPoint1 DECIMAL(20,8),
	                                                PDFPoint2 DECIMAL(20,8),
	                                                PDFPoint3 DECIMAL(20,8),
	                                                HTMLCoord0 DECIMAL(20,8),
	                                                HTMLCoord1 DECIMAL(20,8),
	                                                HTMLCoord2 DECIMAL(20,8),
	                                                HTMLCoord3 DECIMAL(20,8)
                                                );

                                                CREATE TABLE SearchConfig (
                                                    UserID char(36) NOT NULL,
                                                    Data LONGBLOB NOT NULL
                                                );

                                                CREATE TABLE SearchTemplate (
                                                    TemplateID char(36) NOT NULL,
                                                    Name varchar(55) NOT NULL,
                                                    UserID char(36),
                                                    Data LONGBLOB NOT NULL
                                                );

                                                CREATE TABLE DynPermTemplate (
                                                    TemplateID char(36) NOT NULL,
                                                    Name varchar(55) NOT NULL,
                                                    Data LONGBLOB NOT NULL
                                                );

                                                CREATE TABLE UserConfig (
                                                    UserID char(36) NOT NULL,
                                                    ColumnConfig LONGBLOB NULL,
                                                    CGVisibility LONGBLOB NULL,
                                                    SearchConfig LONGBLOB NULL
                                                );";

        /// <summary>
        /// Query that creates all data tables in MSSQL DBM
        /// </summary>
        public static string MSSQLDataQuery = string.Format(@"CREATE TABLE @DBName_BinaryData_{0}.dbo.DocumentBinaryData(
                                                 BinaryDataID char(36) NOT NULL,
                                                 BinaryData varbinary(max) NOT NULL,
                                                 Timestamp datetime,
                                                 HashWert varchar(128) NOT NULL,
                                                 Status int,
                                                 lastValidated datetime, 
                                                 FileName varchar(255) NOT NULL,
                                                 FileTextStatus int DEFAULT 0,
                                                 Chunked bit DEFAULT 0,
                                                 PRIMARY KEY (BinaryDataID)
                                              );", DateTime.Now.Year);

        /// <summary>
        /// Query that creates all FileText tables in MSSQL DBM
        /// </summary>
        public static string MSSQLFileTextQuery = string.Format(@"CREATE TABLE @DBName_BinaryData_{0}.dbo.FileText(
                                                 DocumentID char(36) NOT NULL,
                                                 CategoryID char(36) NOT NULL,
                                                 FileText varchar(max) NOT NULL,
                                                 PRIMARY KEY (DocumentID)
                                              );", DateTime.Now.Year);
        /// <summary>
        /// Query that creates all preview tables in MSSQL DBM
        /// </summary>
        public static string MSSQLPreviewQuery = string.Format(@"CREATE TABLE @DBName_BinaryData_{0}.dbo.DocumentPreviewData(
                                                 BinaryDataID char(36) NOT NULL,
                                                 BinaryData varbinary(max) NOT NULL,
                                                 PRIMARY KEY (BinaryDataID)
                                              );", DateTime.Now.Year);

        /// <summary>
        /// Query that creates all data tables in MYSQL DBM
        /// </summary>
        public static string MySQLDataQuery = string.Format(@"CREATE TABLE @DBName_BinaryData_{0}.DocumentBinaryData(
                                                 BinaryDataID char(36) NOT NULL,
                                                 BinaryData LONGBLOB NOT NULL,
                                                 Timestamp datetime,
                                                 HashWert varchar(128) NOT NULL,
                                                 Status int,
                                                 lastValidated datetime, 
                                                 FileName varchar(255) NOT NULL,
                                                 FileTextStatus int DEFAULT 0,
                                                 Chunked bit DEFAULT 0,
                                                 PRIMARY KEY (BinaryDataID)
                                              );", DateTime.Now.Year);

        /// <summary>
        /// Query that creates all FileText tables in MYSQL DBM
        /// </summary>
        public static string MySQLFileTextQuery = string.Format(@"CREATE TABLE @DBName_BinaryData_{0}.FileText(
                                                 DocumentID char(36) NOT NULL,
                                                 CategoryID char(36) NOT NULL,
                                                 FileText LONGTEXT NOT NULL,
                                                 PRIMARY KEY (DocumentID)
                                              );", DateTime.Now.Year);

        /// <summary>
        /// Query that creates all preview tables in MYSQL DBM
        /// </summary>
        public static string MySQLPreviewQuery = string.Format(@"CREATE TABLE @DBName_BinaryData_{0}.DocumentPreviewData(
                                                 BinaryDataID char(36) NOT NULL,
                                                 BinaryData LONGBLOB NOT NULL,
                                                 PRIMARY KEY (BinaryDataID)
                                              );", DateTime.Now.Year);

        /// <summary>
        /// MSSQL - Query that creates indices for main DB
        /// </summary>
        public static string MSSQLMainIndices = @"CREATE NONCLUSTERED INDEX IDX_avB ON AttributeValue_Bool(DocumentID, AttributeID);" +
                                                @"CREATE NONCLUSTERED INDEX IDX_avD ON AttributeValue_Date(DocumentID, AttributeID);" +
                                                @"CREATE NONCLUSTERED INDEX IDX_avDt ON AttributeValue_DateTime(DocumentID, AttributeID);" +
                                                @"CREATE NONCLUSTERED INDEX IDX_avDbl ON AttributeValue_Double(DocumentID, AttributeID);" +
                                                @"CREATE NONCLUSTERED INDEX IDX_avI ON AttributeValue_Int(DocumentID, AttributeID);" +
                                                @"CREATE NONCLUSTERED INDEX IDX_avL ON AttributeValue_List(DocumentID, AttributeID);" +
                                                @"CREATE NONCLUSTERED INDEX IDX_avM ON AttributeValue_Memo(DocumentID, AttributeID);" +
                                                @"CREATE NONCLUSTERED INDEX IDX_avMv ON AttributeValue_MultiValue(DocumentID, AttributeID);" +
                                                @"CREATE NONCLUSTERED INDEX IDX_avS ON AttributeValue_String(DocumentID, AttributeID);" +
                                                @"CREATE NONCLUSTERED INDEX IDX_doc ON Document(ID, CategoryID, BinaryDataID, MetaID, RetentionDate);" +
                                                @"CREATE NONCLUSTERED INDEX IDX_docatthistory ON DocumentAttributeHistory(ActionID, AttributeID);" +
                                                @"CREATE NONCLUSTERED INDEX IDX_docbinmeta ON DocumentBinaryMetaData(MetaID, BinaryDataID);" +
                                                @"CREATE NONCLUSTERED INDEX IDX_docbinver ON DocumentBinaryVersion(DocumentID, BinaryDataID);" +
                                                @"CREATE NONCLUSTERED INDEX IDX_doccathistory ON DocumentCategoryHistory(ActionID);" +
                                                @"CREATE NONCLUSTERED INDEX IDX_docHistory ON DocumentHistory(DocumentID, ActionID);";

        /// <summary>
        /// MSSQL - Query that creates indices for binarydata DB
        /// </summary>
        public static string MSSQLBinIndices = string.Format(@"CREATE NONCLUSTERED INDEX IDX_docbindata ON @DBName_BinaryData_{0}.dbo.DocumentBinaryData(BinaryDataID);", DateTime.Now.Year) +
                                                string.Format(@"CREATE NONCLUSTERED INDEX IDX_docpreview ON @DBName_BinaryData_{0}.dbo.DocumentPreviewData(BinaryDataID);", DateTime.Now.Year) +
                                                string.Format(@"CREATE NONCLUSTERED INDEX IDX_filetext ON @DBName_BinaryData_{0}.dbo.FileText(DocumentID, CategoryID);", DateTime.Now.Year);

        /// <summary>
        /// MSSQL - Query that creates indices for update binarydata DB
        /// </summary>
        public static string MSSQLUpdateBinIndices = @"CREATE NONCLUSTERED INDEX IDX_docbindata ON @DBName.dbo.DocumentBinaryData(BinaryDataID);" +
                                                     @"CREATE NONCLUSTERED INDEX IDX_docpreview ON @DBName.dbo.DocumentPreviewData(BinaryDataID);" +
                                                     @"CREATE NONCLUSTERED INDEX IDX_filetext ON @DBName.dbo.FileText(DocumentID, CategoryID);";

        /// <summary>
        /// MYSQL - Query that creates indices for main DB
        /// </summary>
        public static string MySQLMainIndices = @"ALTER TABLE document ADD INDEX IDX_doc(ID);" +
                                                @"ALTER TABLE document ADD INDEX IDX_doc_categoryID(CategoryID);" +
                                                @"ALTER TABLE document ADD INDEX IDX_doc_count(CategoryID, UploadStatus);" +
                                                @"ALTER TABLE document ADD INDEX IDX_doc_metaID(MetaID);" +
                                                @"ALTER TABLE document ADD INDEX IDX_doc_binaryDataID(BinaryDataID);" +
                                                @"ALTER TABLE document ADD INDEX IDX_doc_retentionDate(RetentionDate);" +
                                                @"ALTER TABLE attributevalue_bool ADD INDEX IDX_avB(DocumentID);" +
                                                @"ALTER TABLE attributevalue_bool ADD INDEX IDX_avB_attributeID(AttributeID);" +
                                                @"ALTER TABLE attributevalue_date ADD INDEX IDX_avD(DocumentID);" +
                                                @"ALTER TABLE attributevalue_date ADD INDEX IDX_avD_attributeID(AttributeID);" +
                                                @"ALTER TABLE attributevalue_datetime ADD INDEX IDX_avDt(DocumentID);" +
                                                @"ALTER TABLE attributevalue_datetime ADD INDEX IDX_avDt_attributeID(AttributeID);" +
                                                @"ALTER TABLE attributevalue_double ADD INDEX IDX_avDbl(DocumentID);" +
                                                @"ALTER TABLE attributevalue_double ADD INDEX IDX_avDbl_attributeID(AttributeID);" +
                                                @"ALTER TABLE attributevalue_int ADD INDEX IDX_avI(DocumentID);" +
                                                @"ALTER TABLE attributevalue_int ADD INDEX IDX_avI_attributeID(AttributeID);" +
                                                @"ALTER TABLE attributevalue_list ADD INDEX IDX_avL(DocumentID);" +
                                                @"ALTER TABLE attributevalue_list ADD INDEX IDX_avL_attributeID(AttributeID);" +
                                                @"ALTER TABLE attributevalue_memo ADD INDEX IDX_avM(DocumentID);" +
                                                @"ALTER TABLE attributevalue_memo ADD INDEX IDX_avM_attributeID(AttributeID);" +
                                                @"ALTER TABLE attributevalue_multivalue ADD INDEX IDX_avMv(DocumentID);" +
                                                @"ALTER TABLE attributevalue_multivalue ADD INDEX IDX_avMv_attributeID(AttributeID);" +
                                                @"ALTER TABLE attributevalue_string ADD INDEX IDX_avS(DocumentID);" +
                                                @"ALTER TABLE attributevalue_string ADD INDEX IDX_avS_attributeID(AttributeID);" +
                                                @"ALTER TABLE documentattributehistory ADD INDEX IDX_docatthistory(ActionID);" +
                                                @"ALTER TABLE documentattributehistory ADD INDEX IDX_docatthistory_documentID(AttributeID);" +
                                                @"ALTER TABLE documentbinarymetadata ADD INDEX IDX_docbinmeta(MetaID);" +
                                                @"ALTER TABLE documentbinaryversion ADD INDEX IDX_docbinver(DocumentID);" +
                                                @"ALTER TABLE documentbinaryversion ADD INDEX IDX_docbinver_binaryDataID(BinaryDataID);" +
                                                @"ALTER TABLE DocumentCategoryHistory ADD INDEX IDX_doccathistory(ActionID);" +
                                                @"ALTER TABLE documenthistory ADD INDEX IDX_docHistory(DocumentID);" +
                                                @"ALTER TABLE documenthistory ADD INDEX IDX_docHistory_actionID(ActionID);";

        /// <summary>
        /// MYSQL - Query that creates indices for binarydata DB
        /// </summary>
        public static string MySQLBinIndices = string.Format(@"ALTER TABLE @DBName_BinaryData_{0}.documentbinarydata ADD INDEX IDX_docbindata(BinaryDataID);", DateTime.Now.Year) +
                                            string.Format(@"ALTER TABLE @DBName_BinaryData_{0}.documentpreviewdata ADD INDEX IDX_docpreview(BinaryDataID);", DateTime.Now.Year) +
                                            string.Format(@"ALTER TABLE @DBName_BinaryData_{0}.filetext ADD INDEX IDX_filetext(DocumentID);", DateTime.Now.Year) +
                                            string.Format(@"ALTER TABLE @DBName_BinaryData_{0}.filetext ADD INDEX IDX_filetext_categoryID(CategoryID);", DateTime.Now.Year);

        /// <summary>
        /// MYSQL - Query that creates indices for update binarydata DB
        /// </summary>
        public static string MySQLUpdateBinIndices = @"ALTER TABLE @DBName.documentbinarydata ADD INDEX IDX_docbindata(BinaryDataID);ALTER TABLE @DBName.documentpreviewdata ADD INDEX IDX_docpreview(BinaryDataID);ALTER TABLE @DBName.filetext ADD INDEX IDX_filetext(DocumentID);ALTER TABLE @DBName.filetext ADD INDEX IDX_filetext_categoryID(CategoryID);";

        /// <summary>
        /// Query that selects all attributes.
        /// </summary>
        public static string SelectAttributes = @"SELECT A.ID, Name, Description, A.Type, DefaultValue, Visible, Deleted, CreationDate, CreationUser, ModifyDate, ModifyUser, Required, CA.CategoryID FROM Attribute AS A INNER JOIN Category_Attribute AS CA ON A.ID = CA.AttributeID ";

        /// <summary>
        /// Query that inserts attribute in Attribute table.
        /// </summary>
        public static string AddAttribute = @"INSERT INTO attribute (ID, Name, Description, Type, DefaultValue, Visible, Deleted, CreationDate, CreationUser, ModifyDate, ModifyUser, Required) VALUES(@AttributeID, @AttributeName, @AttributeDesc, @AttributeType, @DefaultValue, @Visible, @Deleted, @CreationDate, @CreationUser, @ModifyDate, @ModifyUser, @Required)";

        /// <summary>
        /// Query that inserts relationship between category and attribute
        /// </summary>
        public static string AddAttributeCategoryRel = "INSERT INTO category_attribute VALUES (@AttributeID, @CategoryID)";

        /// <summary>
        /// Query that updates attribute meta informations.
        /// Is used for multiple purposes (edit name, deleting object)
        /// </summary>
        public static string UpdateAttribute = "UPDATE attribute SET Name = @AttributeName, Description = @AttributeDesc, DefaultValue = @DefaultValue, Visible = @Visible, Deleted = @Deleted, ModifyDate = @ModifyDate, ModifyUser = @ModifyUser, Required = @Required WHERE ID = @AttributeID;";

        /// <summary>
        /// Query that soft deletes attribute
        /// </summary>
        public static string DeleteAttribute = "UPDATE attribute SET Deleted = '1', ModifyDate = @ModifyDate, ModifyUser = @ModifyUser WHERE ID = @AttributeID;";

        /// <summary>
        /// Query that selects all categories from the DB
        /// </summary>
        public static string SelectCategories = "SELECT * FROM Category ";

        /// <summary>
        /// Query that selects all categories from the DB filtered by category group.
        /// </summary>
        public static string SelectCategoriesByCG = "SELECT C.* FROM Category AS C INNER JOIN CategoryGroup_Category AS CG ON C.ID = CG.CategoryID WHERE CG.CGroupID = @CGroupID ORDER BY Name ASC";

        /// <summary>
        /// Query that inserts new category and adds the category to the default category group
        /// </summary>
        public static string AddCategory = @"INSERT INTO category (ID, Name, Description, Deleted, CreationDate, CreationUser, ModifyDate, ModifyUser, RetentionYears, DocDisplayName, DelDocFinal, DelDocRecBin, RetentionBase) VALUES (@CategoryID, @CategoryName, @CategoryDescription, @Deleted, @CreationDate, @CreationUser, @ModifyDate, @ModifyUser, @RetentionYears, @DocDisplayName, @DelDocFinal, @DelDocRecBin, @RetentionBase);
                                            INSERT INTO CategoryGroup_Category VALUES (@CGroupID, @CG_CategoryID, @CGroupOrder);";

        /// <summary>
        /// Query that updates category meta data.
        /// Is used for multiple purposes (edit name, deleting object)
        /// </summary>
        public static string UpdateCategory = "UPDATE category SET Name = @CategoryName, Description = @CategoryDescription, Deleted = @Deleted, ModifyDate = @ModifyDate, ModifyUser = @ModifyUser, RetentionYears = @RetentionYears, DocDisplayName = @DocDisplayName, DelDocFinal = @DelDocFinal, DelDocRecBin = @DelDocRecBin, Retentionbase = @RetentionBase WHERE ID = @CategoryID;";

        /// <summary>
        /// Query that soft deletes the category
        /// </summary>
        public static string DeleteCategory = "UPDATE category SET Deleted = '1', ModifyUser = @ModifyUser WHERE ID = @CategoryID;";

        /// <summary>
        /// Query that permanently deletes category by ID
        /// </summary>
        public static string DeleteCategoryFinal = "DELETE FROM Category WHERE ID = @ID";

        /// <summary>
        /// Query that deletes Role-Category rel by category ID
        /// </summary>
        public static string DeleteCategoryRoleRel = "DELETE FROM Category_Role_Rel WHERE CategoryID = @ID";

        /// <summary>
        /// Query that deletes CategoryGroup-Category rel by Category ID
        /// </summary>
        public static string DeleteCategoryCGRel = "DELETE FROM CategoryGroup_Category WHERE CategoryID = @ID";

        /// <summary>
        /// Query that deletes Attribute-Category rel by category ID
        /// </summary>
        public static string DeleteCategoryAttRel = "DELETE FROM Category_Attribute WHERE CategoryID = @ID";

        /// <summary>
        /// Query that counts categories.
        /// Is used to determine if category can be edited/deleted. (Should remain >= 2)
        /// </summary>
        public static string CountCategories = "SELECT COUNT(ID) FROM Category WHERE Deleted = 0";

        /// <summary>
        /// Query that selects all category groups
        /// </summary>
        public static string SelectCGroups = "SELECT * FROM CategoryGroup";

        /// <summary>
        /// Query that selects CG by ID
        /// </summary>
        public static string SelectCGroup = "SELECT * FROM CategoryGroup WHERE CGroupID = @CGroupID;";

        /// <summary>
        /// Query that selects all category groups with categories
        /// </summary>
        public static string SelectCGroupsWithCategories = @"SELECT CG.CGroupID, CG.CGroupName, CG.CGroupOrder, 
                                                            CGC.CategoryID, 
                                                            InternalID, Name, Description, Deleted, CreationDate, CreationUser, ModifyDate, ModifyUser, RetentionYears, DocDisplayName, DelDocFinal, DelDocRecBin, RetentionBase 
                                                            FROM CategoryGroup AS CG
                                                            LEFT JOIN CategoryGroup_Category AS CGC 
                                                            ON CGC.CGroupID = CG.CGroupID 
                                                            LEFT JOIN Category AS C 
                                                            ON CGC.CategoryID = C.ID 
                                                            ORDER BY CGC.CGOrder ASC;";


        /// <summary>
        /// Selects Category groups with categories
        /// </summary>
        public static string SelectCGroupsWithCategoryIDs = @"SELECT * FROM CategoryGroup
                                                            LEFT JOIN CategoryGroup_Category
                                                            ON CategoryGroup.CGroupID = CategoryGroup_Category.CGroupID;";

        /// <summary>
        /// Query that selects the category rels of a CG by CGroupID
        /// </summary>
        public static string SelectCategoriesOfCategoryGroup = "SELECT * FROM CategoryGroup_Category WHERE CGroupID = @CGroupID;";

        /// <summary>
        /// Query that adds new category group
        /// </summary>
        public static string AddCategoryGroup = "INSERT INTO CategoryGroup VALUES(@CGroupID, @CGroupName, @CGroupOrder);";

        /// <summary>
        /// Query that updates category group
        /// </summary>
        public static string UpdateCategoryGroup = "UPDATE CategoryGroup SET CGroupName = @CGroupName, CGroupOrder = @CGroupOrder WHERE CGroupID = @CGroupID;";

        /// <summary>
        /// Query that adds new category to category group
        /// </summary>
        public static string AddCategoryToCategoryGroup = @"DELETE FROM CategoryGroup_Category WHERE CategoryID = @CategoryID;
                                                            INSERT INTO CategoryGroup_Category VALUES(@CGroupID, @CategoryID, @CGOrder);";

        /// <summary>
        /// Query that deletes CG by ID
        /// </summary>
        public static string DeleteCategoryGroup = @"DELETE FROM CategoryGroup_Category WHERE CGroupID = @CGroupID;
                                                     DELETE FROM CategoryGroup WHERE CGroupID = @CGroupID;";

        /// <summary>
        /// Query that gets last order number for the select category group
        /// </summary>
        public static string GetLastOrderByCGroup = "SELECT CGOrder FROM CategoryGroup_Category WHERE CGroupID = @CGroupID ORDER BY CGOrder DESC;";

        /// <summary>
        /// Query that creates a customer database based on the customer's name
        /// </summary>
        public static string CreateDB = @"CREATE DATABASE @DBName ";

        /// <summary>
        /// Query that creates the BinaryDataDB
        /// </summary>
        public static string CreateBinaryDB = @"CREATE DATABASE @DBName_BinaryData_" + DateTime.Now.Year.ToString() + ";";

        /// <summary>
        /// Query that selects all databases entries from the config database
        /// </summary>
        public static string SelectDBList = @"SELECT * FROM Database_Config";

        /// <summary>
        /// Query that selects the first database entry from the DB
        /// </summary>
        public static string SelectDefaultDB = @"SELECT * FROM Database_Config ORDER BY ROWID ASC LIMIT 1";

        /// <summary>
        /// Query that selects one specific database entry from the DB
        /// </summary>
        public static string SelectSpecificDB = @"SELECT * FROM Database_Config WHERE DatabaseID=@databaseID;";

        /// <summary>
        /// Query that selects one specific database type
        /// </summary>
        public static string SelectDBType = @"SELECT DBType FROM Database_Config WHERE DatabaseID = @databaseID";

        /// <summary>
        /// Query that selects databases to which user has access
        /// </summary>
        public static string SelectDBForUser = @"SELECT Database_Config.DatabaseID, DBName, DBPort, DBServer, DBType, DBUsername FROM Database_Config INNER JOIN Organisation_Database ON Database_Config.DatabaseID = Organisation_Database.DatabaseID INNER JOIN Organisation_User_Rel ON Organisation_User_Rel.OrganisationID = Organisation_Database.OrganisationID WHERE Organisation_User_Rel.UserID = @userID";

        /// <summary>
        /// Query that selects databases to which user has access through User Groups
        /// </summary>
        public static string SelectDBForUserGroup = @"SELECT Database_Config.DatabaseID, DBName, DBPort, DBServer, DBType, DBUsername FROM Database_Config INNER JOIN Organisation_Database ON Database_Config.DatabaseID = Organisation_Database.DatabaseID INNER JOIN Organisation_Group_Rel ON Organisation_Group_Rel.OrganisationID = Organisation_Database.OrganisationID INNER JOIN User_Group_Rel ON User_Group_Rel.GroupID = Organisation_Group_Rel.GroupID WHERE User_Group_Rel.UserID = @userID";

        /// <summary>
        /// Query that selects databases to which user has access through Roles
        /// </summary>
        public static string SelectDBForUserRole = @"SELECT Database_Config.DatabaseID, DBName, DBPort, DBServer, DBType, DBUsername FROM Database_Config INNER JOIN Organisation_Database ON Database_Config.DatabaseID = Organisation_Database.DatabaseID INNER JOIN Organisation_Role_Rel ON Organisation_Role_Rel.OrganisationID = Organisation_Database.OrganisationID INNER JOIN User_Role_Rel ON User_Role_Rel.RoleID = Organisation_Role_Rel.RoleID WHERE User_Role_Rel.UserID = @userID";

        /// <summary>
        /// Query that selects Database credentials by OrganisationID
        /// </summary>
        public static string SelectDBByOrganisationID = "SELECT Database_Config.DatabaseID, DBName, DBPort, DBType, DBServer, DBUsername, DBPassword FROM Database_Config INNER JOIN Organisation_Database ON Organisation_Database.DatabaseID = Database_Config.DatabaseID WHERE Organisation_Database.OrganisationID = @OrganisationID";

        /// <summary>
        /// Query that selects Database guid by OrganisationID
        /// </summary>
        public static string SelectDBGuidsByOrganisationID = "SELECT Database_Config.DatabaseID FROM Database_Config INNER JOIN Organisation_Database ON Organisation_Database.DatabaseID = Database_Config.DatabaseID WHERE Organisation_Database.OrganisationID = @OrganisationID";

        /// <summary>
        /// Query that selects Database guid by RoleID
        /// </summary>
        public static string SelectDBGuidByRoleID = @"SELECT Organisation_Database.DatabaseID FROM Roles
                                                    LEFT JOIN Organisation_Role_Rel ON Roles.RoleID = Organisation_Role_Rel.RoleID
                                                    LEFT JOIN Organisation_Database ON Organisation_Role_Rel.OrganisationID = Organisation_Database.OrganisationID
                                                    WHERE Roles.RoleID = @RoleID;";

        /// <summary>
        /// Query that updates database settings in the configDB
        /// </summary>
        public static string UpdateDB = "UPDATE Database_Config SET DBName = @DBName, DBPort = @DBPort, DBType = @DBType, DBServer = @DBServer, DBUsername = @DBUsername, DBPassword = @DBPassword WHERE DatabaseID = @DatabaseID;";

        /// <summary>
        /// Query that deletes specific database from configDB
        /// </summary>
        public static string DeleteDB = "DELETE FROM Database_Config WHERE DatabaseID = @databaseID;";

        /// <summary>
        /// Query that creates a connection string for a MSSQL database (without DBName)
        /// </summary>
        public static string MSSQLCreateConString = @"Server=@DBServer; User ID=@DBUsername; Password=@DBPassword;";

        /// <summary>
        /// Query that creates a connection string for a MSSQL database
        /// </summary>
        public static string MSSQLConString = @"Server = @DBServer; Database = @DBName; User ID = @DBUsername; Password = @DBPassword;";

        /// <summary>
        /// Query that inserts MYSQL database settings into the configDB
        /// </summary>
        public static string InsertMySQLCredentials = @"INSERT INTO Database_Config VALUES (@DatabaseID, @DBName, @DBPort, @DBType, @DBServername, @DBUsername, @encodedPassword)";

        /// <summary>
        /// Query that creates a connection string for a MYSQL database (without DBName)
        /// </summary>
        public static string MySQLCreateConString = @"Server=@DBServer; User ID=@DBUsername; Password=@DBPassword;";

        /// <summary>
        /// Query that creates a connection string for a MYSQL database
        /// </summary>
        public static string MySQLConString = @"Server = @DBServer; Database = @DBName; Port = @DBPort; Uid = @DBUsername; Pwd = @DBPassword;";

        /// <summary>
        /// Query that inserts MSSQL database settings into the configDB (without port)
        /// </summary>
        public static string InsertMSSQLCredentials = @"INSERT INTO Database_Config VALUES(@DatabaseID, @DBName, '', @DBType, @DBServername, @DBUsername, @encodedPassword)";

        /// <summary>
        /// Query that inserts database settings into the configDB
        /// </summary>
        public static string InsertCredentials = @"INSERT INTO Database_Config VALUES(@DatabaseID, @DBName, @DBPort, @DBType, @DBServername, @DBUsername, @encodedPassword)";

        /// <summary>
        /// Query that selects all groups
        /// </summary>
        public static string SelectAllGroups = "SELECT * FROM Groups";

        /// <summary>
        /// Query that selects all roles linked to a group
        /// </summary>
        public static string SelectGroupRoles = "SELECT RoleID FROM Group_Role_Rel WHERE GroupID = @groupID;";

        /// <summary>
        /// Query that inserts group
        /// </summary>
        public static string InsertGroup = "INSERT INTO Groups VALUES (@groupID, @groupName, @groupDescription);";

        /// <summary>
        /// Query that inserts group-role rel
        /// </summary>
        public static string InsertGroupRole = "INSERT INTO Group_Role_Rel VALUES(@groupID, @roleID);";

        /// <summary>
        /// Query that updates group details
        /// </summary>
        public static string UpdateGroups = "UPDATE Groups SET GroupName = @groupName, GroupDescription = @groupDescription WHERE GroupID = @groupID;";

        /// <summary>
        /// Query that deletes group
        /// </summary>
        public static string DeleteGroup = "DELETE FROM Groups WHERE GroupID = @groupID;";

        /// <summary>
        /// Query that deletes group-user relations for group
        /// </summary>
        public static string DeleteGroupUserRel = "DELETE FROM User_Group_Rel WHERE GroupID = @groupID;";

        /// <summary>
        /// Query that deletes group-role relations for group
        /// </summary>
        public static string DeleteGroupRoleRel = "DELETE FROM Group_Role_Rel WHERE GroupID = @groupID;";

        /// <summary>
        /// Query that deletes org-group relations for group
        /// </summary>
        public static string DeleteGroupOrgRel = "DELETE FROM Organisation_Group_Rel WHERE GroupID = @groupID;";

        /// <summary>
        /// Query that selects all organisations
        /// </summary>
        public static string SelectAllOrgs = "SELECT Org.*, DatabaseID FROM Organisations AS Org JOIN Organisation_Database AS OD ON Org.OrganisationID = OD.OrganisationID";

        /// <summary>
        /// Query that selects default (first) org
        /// </summary>
        public static string SelectDefaultOrg = "SELECT OrganisationID FROM Organisations LIMIT 1";

        /// <summary>
        /// Query that selects an org rel
        /// </summary>
        public static string SelectRelation = @"SELECT * FROM Organisation_@REL_Rel";

        /// <summary>
        /// Query that selects all groups linked to an org
        /// </summary>
        public static string SelectOrgGroups = "SELECT GroupID FROM Organisation_Group_Rel WHERE OrganisationID = @organisationID;";

        /// <summary>
        /// Query that selects all roles linked to an org
        /// </summary>
        public static string SelectOrgRoles = @"SELECT r.RoleID, r.RoleName, r.RoleDescription, r.AddCategory, r.AddAttribute, r.ViewDocument, r.DownloadDocument, r.AlterDocument, r.viewHistory, r.UploadDocument, r.DeleteDocument, r.DeleteDocumentPermanent, r.ViewDeletedDocuments, r.RestoreDocument, r.ArchiveDocument, r.AddAnnotation FROM Organisation_Role_Rel AS orr Inner JOIN Roles AS r ON orr.RoleID = r.RoleID WHERE OrganisationID = @organisationID;";

        /// <summary>
        /// Query that selects all users linked to an org
        /// </summary>
        public static string SelectOrgUsers = "SELECT our.UserID, u.Fullname FROM Organisation_User_Rel AS our INNER JOIN Users AS u ON our.UserID = u.UserID WHERE OrganisationID = @organisationID;";

        /// <summary>
        /// Query that selects all users linked to an org
        /// </summary>
        public static string SelectOrgUserIDs = "SELECT UserID FROM Organisation_User_Rel WHERE OrganisationID = @organisationID;";

        /// <summary>
        /// Query that selects db linked to an org
        /// </summary>
        public static string SelectOrgDatabase = "SELECT DatabaseID FROM Organisation_Database WHERE OrganisationID = @organisationID;";

        /// <summary>
        /// Query that selects full db credentials linked to an org
        /// </summary>
        public static string SelectOrgDBCredentials = "SELECT dc.DatabaseID, DBName, DBPort, DBType, DBServer, DBUsername, DBPassword FROM Database_Config AS dc INNER JOIN Organisation_Database AS od ON od.DatabaseID = dc.DatabaseID WHERE OrganisationID = @organisationID;";

        /// <summary>
        /// Query that inserts organisation
        /// </summary>
        public static string InsertOrganisation = "INSERT INTO Organisations";

        /// <summary>
        /// Query that inserts org - group rel
        /// </summary>
        public static string InsertOrgGroupRel = "INSERT INTO Organisation_Group_Rel VALUES(@OrganisationID, @GroupID);";

        /// <summary>
        /// Query that inserts org - role rel
        /// </summary>
        public static string InsertOrgRoleRel = "INSERT INTO Organisation_Role_Rel VALUES(@OrganisationID, @RoleID);";

        /// <summary>
        /// Query that inserts org - user rel
        /// </summary>
        public static string InsertOrgUserRel = "INSERT INTO Organisation_User_Rel VALUES(@OrganisationID, @UserID);";

        /// <summary>
        /// Query that inserts org - db rel
        /// </summary>
        public static string InsertOrgDBRel = "INSERT INTO Organisation_Database VALUES(@OrganisationID, @DatabaseID);";

        /// <summary>
        /// Query that updates org details
        /// </summary>
        public static string UpdateOrganisation = "UPDATE Organisations SET OrganisationName = @Organisationname, OrganisationDescription = @Organisationdescription WHERE OrganisationID = @OrganisationID;";

        /// <summary>
        /// Query that deletes org by ID
        /// </summary>
        public static string DeleteOrganisation = "DELETE FROM Organisations WHERE OrganisationID = @organisationID;";

        /// <summary>
        /// Query that deletes org-user rels for org
        /// </summary>
        public static string DeleteOrgUserRel = "DELETE FROM Organisation_User_Rel WHERE OrganisationID = @organisationID;";

        /// <summary>
        /// Query that deletes org-group rels for org
        /// </summary>
        public static string DeleteOrgGroupRel = "DELETE FROM Organisation_Group_Rel WHERE OrganisationID = @organisationID;";

        /// <summary>
        /// Query that deletes org-role rels for org
        /// </summary>
        public static string DeleteOrgRoleRel = "DELETE FROM Organisation_Role_Rel WHERE OrganisationID = @organisationID;";

        /// <summary>
        /// Query that deletes org-db rels for org
        /// </summary>
        public static string DeleteOrgDBRel = "DELETE FROM Organisation_Database WHERE OrganisationID = @organisationID;";

        /// <summary>
        /// Query that selects all roles
        /// </summary>
        public static string SelectAllRoles = "SELECT * FROM Roles";

        /// <summary>
        /// Query that selects all categories linked to a role
        /// </summary>
        public static string SelectCategoriesOfRole = "SELECT CategoryID FROM Category_Role_Rel WHERE RoleID = @roleID;";

        /// <summary>
        /// Query that selects all rolesID of roles to which the user has access
        /// </summary>
        public static string SelectRolesForUser = "SELECT Roles.RoleID FROM Roles INNER JOIN User_Role_Rel ON User_Role_Rel.RoleID = Roles.RoleID WHERE User_Role_Rel.UserID = @UserID";

        /// <summary>
        /// Query that inserts role
        /// </summary>
        public static string InsertRoles = "INSERT INTO Roles";

        /// <summary>
        /// Query that inserts role-category rel
        /// </summary>
        public static string InsertRoleCatRel = "INSERT INTO Category_Role_Rel VALUES (@CategoryID, @RoleID);";

        /// <summary>
        /// Query that updates roles (if only the input changes)
        /// </summary>
        public static string UpdateRoles = "UPDATE Roles SET RoleName = @Rolename, RoleDescription = @Roledescription, AddCategory = @AddCategories, AddAttribute = @AddAttributes, ViewDocument = @ViewDocuments, DownloadDocument = @DownloadDocuments, AlterDocument = @AlterDocument, ViewHistory = @ViewHistory, UploadDocument = @UploadDocument, DeleteDocument = @DeleteDocument, DeleteDocumentPermanent = @DeleteDocumentPermanent, ViewDeletedDocuments = @ViewDeletedDocuments, RestoreDocument = @RestoreDocument, ArchiveDocument = @ArchiveDocument, AddAnnotation = @AddAnnotation, EditLinks = @EditLinks, ViewLinks = @ViewLinks, MoveDocument = @MoveDocument, StaticPerm = @StaticPerm, ResetIndex = @ResetIndex, GlobalSearch = @GlobalSearch WHERE RoleID = @RoleID;";

        /// <summary>
        /// Query that deletes role by ID
        /// </summary>
        public static string DeleteRole = "DELETE FROM Roles WHERE RoleID = @roleID;";

        /// <summary>
        /// Query that deletes role-user rels for role
        /// </summary>
        public static string DeleteRoleUserRel = "DELETE FROM User_Role_Rel WHERE RoleID = @roleID;";

        /// <summary>
        /// Query that deletes role-group rels for role
        /// </summary>
        public static string DeleteRoleGroupRel = "DELETE FROM Group_Role_Rel WHERE RoleID = @roleID;";

        /// <summary>
        /// Query that deletes role-org rels for role
        /// </summary>
        public static string DeleteRoleOrgRel = "DELETE FROM Organisation_Role_Rel WHERE RoleID = @roleID;";

        /// <summary>
        /// Query that deletes role-cat rels for role
        /// </summary>
        public static string DeleteRoleCatRel = "DELETE FROM Category_Role_Rel WHERE RoleID = @roleID;";


        /// <summary>
        /// Query that selects rolepermission rel by role id
        /// </summary>
        public static string SelectRolePermRel = @"SELECT PermissionID FROM Role_Perm_Rel WHERE RoleID = @roleID";

        /// <summary>
        /// Query that inserts role-permission rel
        /// </summary>
        public static string InsertRolePermRel = "INSERT INTO Role_Perm_Rel VALUES(@roleID, @permID);";

        /// <summary>
        /// Query that deletes role-permission rels for role
        /// </summary>
        public static string DeleteRolePermRel = "DELETE FROM Role_Perm_Rel WHERE RoleID = @roleID;";

        /// <summary>
        /// Query that selects all users
        /// </summary>
        public static string SelectAllUsers = "SELECT * FROM Users";

        /// <summary>
        /// Query that selects Users and their login details
        /// </summary>
        public static string SelectInternalUsers = "SELECT Users.UserID, Loginname, Password, LDAPPath, namedUser, Archive, Enabled FROM Users ";

        /// <summary>
        /// Query that selects user by auth
        /// </summary>
        public static string SelectUserByAuth = "SELECT Users.UserID, Archive, Enabled, API_Token.Token, API_Token.Expiration FROM Users INNER JOIN API_Token ON API_Token.UserID = Users.UserID WHERE LoginName = @loginName AND Password = @pwHash;";

        /// <summary>
        /// Query that selects user in case of update
        /// </summary>
        public static string CheckForExistingUser = "SELECT EXISTS(SELECT 1 FROM Users WHERE LoginName = @loginName AND Password = @pwHash);";

        /// <summary>
        /// Query that selects all groups linked to a user
        /// </summary>
        public static string SelectUserGroups = "SELECT GroupID, GroupName, GroupDescription  FROM User_Group_Rel NATURAL JOIN Groups WHERE UserID = @userID;";

        /// <summary>
        /// Query that selects all groupIDs linked to a user
        /// </summary>
        public static string SelectUserGroupIDs = "SELECT GroupID FROM User_Group_Rel WHERE UserID = @userID;";

        /// <summary>
        /// Query that selects all roles linked to a user
        /// </summary>
        public static string SelectUserRoles = "SELECT RoleID, RoleName, RoleDescription, AddCategory, AddAttribute, ViewDocument, DownloadDocument, AlterDocument, viewHistory, UploadDocument, DeleteDocument, DeleteDocumentPermanent, ViewDeletedDocuments, RestoreDocument, ArchiveDocument, AddAnnotation, EditLinks, ViewLinks, MoveDocument, StaticPerm, ResetIndex, GlobalSearch FROM User_Role_Rel NATURAL JOIN Roles WHERE UserID = @userID;";

        /// <summary>
        /// Query that selects all roleIDs linked to a user
        /// </summary>
        public static string SelectUserRoleIDs = "SELECT RoleID FROM User_Role_Rel WHERE UserID = @userID;";

        /// <summary>
        /// Query that selects all users in assigned roles
        /// </summary>
        public static string SelectUsersInRoles = "SELECT UserID FROM User_Role_Rel WHERE RoleID = @RoleID";

        /// <summary>
        /// Query that selects all permission relevant info for user
        /// Is used to calculate user specific permission object
        /// </summary>
        public static string SelectPermissionsForUser = "SELECT AddCategory, AddAttribute, ViewDocument, DownloadDocument, AlterDocument, ViewHistory, UploadDocument, DeleteDocumentPermanent FROM Roles INNER JOIN User_Role_Rel ON User_Role_Rel.RoleID = Roles.RoleID WHERE User_Role_Rel.UserID = @userID;";

        /// <summary>
        /// Query that selects all categories assigned to roles assigned to user
        /// </summary>
        public static string SelectCategoriesForUser = "SELECT CategoryID FROM Category_Role_Rel AS crr NATURAL JOIN User_Role_Rel AS urr WHERE UserID = @userID;";

        /// <summary>
        /// Select LoginName by ID
        /// </summary>
        public static string SelectUserNameByID = "SELECT LoginName FROM Users WHERE UserID = @UserID";

        /// <summary>
        /// Select if user is named or concurrent by ID
        /// </summary>
        public static string SelectNamedUserStatus = "SELECT namedUser FROM Users WHERE UserID = @UserID";

        /// <summary>
        /// Select user by LDAP path
        /// </summary>
        public static string SelectUserByLDAP = @"SELECT * FROM Users WHERE (LDAPPath = @LDAPPath OR LOWER(LoginName) = @LoginName)";

        /// <summary>
        /// Select user ID by Login name
        /// </summary>
        public static string SelectUserIDByLogin = "SELECT UserID FROM Users WHERE LoginName = @Loginname";


        /// <summary>
        /// Query that inserts user
        /// </summary>
        public static string InsertUser = "INSERT INTO Users";

        /// <summary>
        /// Query that inserts user-group rel
        /// </summary>
        public static string InsertUserGroupRel = "INSERT INTO User_Group_Rel VALUES (@UserID, @GroupID);";

        /// <summary>
        /// Query that inserts user-role rel
        /// </summary>
        public static string InsertUserRoleRel = "INSERT INTO User_Role_Rel VALUES (@UserID, @RoleID);";

        /// <summary>
        /// Query that updates user details
        /// </summary>
        public static string UpdateUsers = "UPDATE Users SET Fullname = @Fullname, Loginname = @Loginname, Email = @Email, namedUser = @NamedUser, Archive = @Archive, Enabled = @Enabled WHERE UserID = @UserID;";

        /// <summary>
        /// Query that updates user details (including password)
        /// </summary>
        public static string UpdateUsersPassword = "UPDATE Users SET Fullname = @Fullname, Loginname = @Loginname, Password = @Password, Email = @Email, namedUser = @NamedUser, Archive = @Archive, Enabled = @Enabled WHERE UserID = @UserID;";

        /// <summary>
        /// Query that deletes user by ID
        /// </summary>
        public static string DeleteUser = "DELETE FROM Users WHERE UserID = @userID;";

        /// <summary>
        /// Query that deletes user-role rels for user
        /// </summary>
        public static string DeleteUserRoleRel = @"DELETE FROM User_Role_Rel WHERE UserID = @userID AND RoleID NOT IN ('11110000-0000-0000-0000-000000000000');";

        /// <summary>
        /// Query that deletes user-group rels for user
        /// </summary>
        public static string DeleteUserGroupRel = "DELETE FROM User_Group_Rel WHERE UserID = @userID;";

        /// <summary>
        /// Query that deletes user-org rels for user
        /// </summary>
        public static string DeleteUserOrgRel = "DELETE FROM Organisation_User_Rel WHERE UserID = @userID;";

        /// <summary>
        /// Query that counts number of named users
        /// </summary>
        public static string CountNamedUser = "SELECT COUNT(UserID) FROM Users WHERE namedUser = '1'";

        /// <summary>
        /// Query that gets concurrency type of user
        /// </summary>
        public static string GetUserType = "SELECT namedUser FROM Users WHERE UserID = @UserID";

        /// <summary>
        /// Query that checks for the existence of a rel between a user and an organisation
        /// </summary>
        public static string IsUserPartOfOrg = "SELECT EXISTS(SELECT 1 FROM Organisation_User_Rel AS our INNER JOIN Users ON our.UserID = Users.UserID WHERE Users.LoginName = @LoginName AND OrganisationID = @OrganisationID);";

        /// <summary>
        /// Query that checks for the existence of a rel between a user and an organisation and of the user's system role
        /// </summary>
        public static string UserInOrgAndSystemGroup = "SELECT EXISTS(SELECT 1 FROM Organisation_User_Rel AS our INNER JOIN Users ON our.UserID = Users.UserID WHERE Users.LoginName = @LoginName AND OrganisationID = @OrganisationID), EXISTS(SELECT 1 FROM User_Role_Rel AS urr INNER JOIN Users ON urr.UserID = Users.UserID WHERE Users.LoginName = @LoginName AND RoleID = '11110000-0000-0000-0000-000000000000');";

        /// <summary>
        /// Query that gets permissions for login
        /// </summary>
        public static string SelectLoginPermission = @"SELECT UserID, Archive, Enabled, namedUser, LDAPPath FROM Users WHERE loginname = @loginName ";

        /// <summary>
        /// Query that inserts license information
        /// </summary>
        public static string InsertLicenseInformation = "INSERT INTO License VALUES(@CustomerName, @ServerName, @SerialNumber, @NamedUser, @ConcurrentUser, @Categories, @Expiration, @Hash, @Key, @Version);";

        /// <summary>
        /// Query that selects license information
        /// </summary>
        public static string SelectLicenseInformation = "SELECT * FROM License";

        /// <summary>
        /// Query that selects the UserID of the named User(s)
        /// </summary>
        public static string SelectNamedUser = "SELECT UserID FROM Users WHERE namedUser = '1'";

        /// <summary>
        /// Query that inserts LDAP Setting
        /// </summary>
        public static string SetLDAPSetting = "INSERT INTO Config VALUES(@Setting1, @Value1), (@Setting2, @Value2)";

        /// <summary>
        /// Query that selects LDAP Setting
        /// </summary>
        public static string GetLDAPSetting = "SELECT Setting, Value FROM Config WHERE Setting = @Setting1 OR Setting = @Setting2";

        /// <summary>
        /// Query that deletes a config setting
        /// </summary>
        public static string DelConfigSetting = "DELETE FROM Config WHERE Setting = @Setting";

        /// <summary>
        /// Query that selects all templates for linked documents
        /// </summary>
        public static string LDTemplateSelectQuery = "SELECT TemplateID, Name, Data FROM SearchTemplate WHERE UserID = 'LinkedDocumentTemplate';";

        /// <summary>
        /// Query that inserts a new template for linked documents
        /// </summary>
        public static string LDTemplateInsertQuery = "INSERT INTO SearchTemplate VALUES (@TemplateID, @Name, @UserID, @Data);";

        /// <summary>
        /// Query that updates a templates for linked documents
        /// </summary>
        public static string LDTemplateUpdateQuery = "UPDATE SearchTemplate SET Name = @Name, Data = @Data WHERE TemplateID = @TemplateID AND UserID = @UserID;";

        /// <summary>
        /// Query that deletes a templates for linked documents
        /// </summary>
        public static string LDTemplateDeleteQuery = "DELETE FROM SearchTemplate WHERE TemplateID = @TemplateID AND UserID = 'LinkedDocumentTemplate';";

        /// <summary>
        /// Query that selects all templates for dynamic permissions
        /// </summary>
        public static string DynPermTemplateSelectQuery = "SELECT * FROM DynPermTemplate;";

        /// <summary>
        /// Query that inserts a new template for dynamic permissions
        /// </summary>
        public static string DynPermTemplateInsertQuery = "INSERT INTO DynPermTemplate VALUES (@TemplateID, @Name, @Data);";

        /// <summary>
        /// Query that updates a templates for dynamic permissions
        /// </summary>
        public static string DynPermTemplateUpdateQuery = "UPDATE DynPermTemplate SET Name = @Name, Data = @Data WHERE TemplateID = @TemplateID;";

        /// <summary>
        /// Query that deletes a templates for dynamic permissions
        /// </summary>
        public static string DynPermTemplateDeleteQuery = "DELETE FROM DynPermTemplate WHERE TemplateID = @TemplateID;";

        /// <summary>
        /// Select SessionTimeout
        /// </summary>
        public static string SelectSToQuery = @"SELECT Value FROM Config WHERE Setting = 'SessionTimeout'";

        /// <summary>
        /// Update SessionTimeout
        /// </summary>
        public static string UpdateSToQuery = @"UPDATE Config SET Value = @value WHERE Setting = 'SessionTimeout'";

    }
}
