/*
 * Holds the fixed English message texts of the library as public members of one class, grouped by
 * the entity they concern: databases, attributes, categories, category groups, roles, groups,
 * organisations, users, templates, licenses, layout and tokens. Most operations have a success
 * text and a separate error text. The first seven entries are const, so their text is compiled
 * into every assembly that references them. The rest are non-readonly static fields, read at each
 * use and reassignable at runtime.
 */
namespace ManagementLib
{
    public class Strings
    {
        /// <summary>
        /// The two credential texts differ only in that the MySQL variant also names the port, so
        /// each one fits a single database type.
        /// </summary>
        public const string InvalidDBConnectionCredentialsMSSQL = "Unable to establish a connection with the new credentials, please check servername, username and password.";
        public const string InvalidDBConnectionCredentialsMYSQL = "Unable to establish a connection with the new credentials, please check servername, port, username and password.";
        public const string InvalidDBConnection = "Unable to connect to the updated database, please verify that the updated database exists in the server.";
        public const string WarningNoChanges = "Provided data hasn't changed, no updates were made";
        public const string ErrorDocsInCategory = "Error while trying to permanently delete the category. There are still documents assigned to this category!";
        /// <summary>
        /// Because these are const, a changed text reaches other assemblies only after they are
        /// rebuilt; the static fields below are picked up without a rebuild.
        /// </summary>
        public const string LogoutError = "User already logged out";
        public const string Logout = "Logout successful";

        /// <summary>
        /// Together with InvalidApiToken, ExceptionValidateToken and ErrorNoUserWithToken further
        /// down, these texts separate an unknown token, an expired one, an exception during
        /// validation and a token that matches no user.
        /// </summary>
        public static string InvalidToken = "The provided API Token is invalid.";
        public static string TokenExpired = "API-Token expired, please reauthenticate";

        /// <summary>
        /// Describes the absence of an active license, unlike the license texts further down, which
        /// describe failures while handling one.
        /// </summary>
        public static string LicenseNotFound = "No active License-File found";

        //DatabaseList
        public static string SuccessCreateDB = "Database created";
        /// <summary>
        /// Database success texts are short 'Requested' or past-tense phrases; their error
        /// counterparts sit in the Database error block further down, not beside them.
        /// </summary>
        public static string SuccessCheckDBCon = "Successfully connected to database";
        public static string SuccessDBList = "Requested database list";
        public static string SuccessDBInfo = "Requested database";
        public static string SuccessDBID = "Requested databaseID";
        public static string SuccessAddDB = "Added database";
        public static string SuccessUpdateDB = "Updated database";

        //Attribute
        public static string SuccessAttributeList = "Requested attribute list";
        /// <summary>
        /// Each attribute success text here has an error text with the same operation in the
        /// Attribute error block below, for example SuccessAddAttribute and ErrorAddAttribute.
        /// </summary>
        public static string SuccessAttribute = "Requested attribute information";
        public static string SuccessAddAttribute = "Added attribute";
        public static string SuccessUpdateAttribute = "Updated attribute";
        public static string SuccessDeleteAttribute = "Deleted attribute";

        //Category
        public static string SuccessCategoryList = "Requested category list";
        public static string SuccessCategory = "Requested category";
        public static string SuccessAddCategory = "Added category";
        public static string SuccessUpdateCategory = "Updated category";
        public static string SuccessDeleteCategory = "Deleted category";
        /// <summary>
        /// SuccessCopy is the only category text that is not named after the entity, although its
        /// message still says 'category'.
        /// </summary>
        public static string SuccessCopy = "Copied category";

        //CategoryGroup
        public static string SuccessCategoryGroup = "Requested category group";
        /// <summary>
        /// Unlike the other blocks, category group keeps each success text directly beside its
        /// error text, and most of its success texts begin with 'Successfully' rather than a bare
        /// verb.
        /// </summary>
        public static string ErrorCategoryGroup = "Error requesting category group";
        public static string SuccessAddCategoryGroup = "Successfully added new category group";
        public static string ErrorAddCategoryGroup = "An error occurred while trying to add new category group";
        public static string SuccessUpdateCategoryGroup = "Successfully updated category group";
        public static string ErrorUpdateCategoryGroup = "An error occurred while trying to update the category group";
        public static string SuccessAddCategoryToCategoryGroup = "Succesfully added category to category group";
        public static string ErrorAddCategoryToCategoryGroup = "An error occured while trying to add a category to a category group";
        public static string SuccessDeleteCategoryGroup = "Successfully deleted category group";
        public static string ErrorDeleteCategoryGroup = "An error occurred while trying to delete the category group";
        /// <summary>
        /// This is message text only; it expresses the rule that the last remaining category group
        /// may not be deleted, which is a refusal rather than an error.
        /// </summary>
        public static string CannotDeleteCategoryGroup = "Cannot delete last category group";


        /// <summary>
        /// Reports a missing category group, which differs from InvalidCategoryGroupID below, where
        /// the identifier itself is rejected.
        /// </summary>
        public static string ErrorCategoryGroupNotExist = "The category group does not exist";

        //Role - CategoryRoleRel
        public static string SuccessCategoryRoleRel = "Added category-role link";
        /// <summary>
        /// SuccessCategoryRoleRel reports a link between a category and a role, which is why it
        /// sits in the role block. SuccessRoleID refers to a list of role IDs, matching ErrorRoleID
        /// and ErrorRoleIDNotFound further down.
        /// </summary>
        public static string SuccessRoleID = "Requested roleIDs";
        public static string SuccessRoleList = "Requested role list";
        public static string SuccessRole = "Requested role";
        public static string SuccessAddRole = "Added role";
        public static string SuccessUpdateRole = "Updated role";
        public static string SuccessDeleteRole = "Deleted role";

        //Group
        public static string SuccessGroupList = "Requested group list";
        public static string SuccessGroup = "Requested group";
        public static string SuccessAddGroup = "Added group";
        public static string SuccessUpdateGroup = "Updated group";
        public static string SuccessDeleteGroup = "Deleted group";

        //Organisation
        public static string SuccessOrganisationList = "Requested organisation list";
        public static string SuccessOrganisation = "Requested organisation";
        public static string SuccessAddOrganisation = "Added organisation";
        public static string SuccessUpdateOrganisation = "Updated organisation";
        public static string SuccessDeleteOrganisation = "Deleted organisation";
        /// <summary>
        /// These four texts cover lookups of items that belong to an organisation. Each has both an
        /// error text and a NotFound text in the Organisation error block.
        /// </summary>
        public static string SuccessOrganisationGroup = "Requested groups of organisation";
        public static string SuccessOrganisationRole = "Requested role of organisation";
        public static string SuccessOrganisationUser = "Requested user of organisation";
        public static string SuccessOrganisationDatabase = "Requested database of organisation";

        //User
        public static string SuccessUserList = "Requested user list";
        public static string SuccessUser = "Requested user";
        public static string SuccessAddUser = "Added user";
        public static string SuccessUpdateUser = "Updated user";
        /// <summary>
        /// LoginNameDenied and AdminDeleteUser describe operations that are not allowed, not
        /// operations that failed. They sit among the user success texts rather than in the error
        /// blocks.
        /// </summary>
        public static string LoginNameDenied = "Change of loginname currently not allowed";
        public static string SuccessDeleteUser = "Deleted user";
        /// <summary>
        /// The account name is quoted literally inside the text, so it names one fixed user rather
        /// than taking a value.
        /// </summary>
        public static string AdminDeleteUser = "cannot delete 'Administrator'";
        public static string SuccessUserFound = "User found";
        public static string SuccessGroupsOfUser = "Requested groups of user";
        public static string SuccessRolesOfUser = "Requested roles of user";
        public static string SuccessPermissionOfUser = "Requested permissions of user";
        /// <summary>
        /// SuccessUserSync and SuccessDirectory concern directory entries rather than stored users,
        /// matching SuccessSetLDAPUser and ErrorResolvingPath elsewhere.
        /// </summary>
        public static string SuccessUserSync = "Synchronised users";
        public static string SuccessDirectory = "Requested AD entries";
        /// <summary>
        /// The linked-document template texts are placed in the user block; their error and
        /// missing-field texts are kept under Layout further down.
        /// </summary>
        public static string LDTemplateSaveSuccess = "Saved Link template";
        public static string LDTemplateDeleteSuccess = "Deleted Link template";
        public static string LDTemplateGetSuccess = "Requested Link template";

        /// <summary>
        /// The dynamic permissions template texts mirror the three linked-document success texts,
        /// swapping only the template kind in the wording.
        /// </summary>
        public static string DynPermSaveSuccess = "Saved dynamic permissions template";
        public static string DynPermDeleteSuccess = "Deleted dynamic permissions template";
        public static string DynPermGetSuccess = "Requested dynamic permissions template";

        //Config
        public static string SuccessSetLDAPUser = "Set LDAP user.";

        // LicenseInformation
        public static string SuccessUploadLicense = "Uploaded license";
        /// <summary>
        /// The license success texts pair with ErrorUploadingLicense and ErrorRequestLicense in the
        /// License error block.
        /// </summary>
        public static string SuccessRequestLicense = "Requested license";

        // Layout
        public static string SuccessUploadLogo = "Uploaded custom logo";
        public static string SuccessDeleteLogo = "Deleted custom logo";

        // SessionTimeout
        public static string SuccessSavedSessionTimeout = "Saved session timeout";

        //Error Strings
        public static string ErrorWrongCredentials = "Error, invalid Login Credentials";
        /// <summary>
        /// ErrorWrongCredentials and ErrorWrongOrganisation separate a bad login from a valid login
        /// made against an organisation the user does not belong to.
        /// </summary>
        public static string ErrorWrongOrganisation = "Error, User isn't part of the selected Organisation";
        public static string ExceptionValidateToken = "Exception while validating the API-Token";
        public static string ErrorNoUserWithToken = "Error, couldn't find User with the specified Token";
        public static string InvalidApiToken = "Invalid API-Token, please re-authenticate";

        //Invalid inputs
        public static string DBTypeNotSupported = "DB-Type not supported";
        /// <summary>
        /// Most entities have one text for invalid input data and another for an invalid ID.
        /// DBTypeNotSupported and InvalidAttributeList cover the database type and a whole
        /// attribute list.
        /// </summary>
        public static string InvalidAttributeInput = "Invalid attribute inputs";
        public static string InvalidAttributeID = "Invalid attributeID";
        public static string InvalidCategoryInput = "Invalid category inputs";
        public static string InvalidCategoryGroupID = "Invalid category group id";
        public static string InvalidCategoryID = "Invalid categoryID";
        /// <summary>
        /// Separates a category ID that was not found from InvalidCategoryID, where the ID itself
        /// is rejected.
        /// </summary>
        public static string InvalidCategoryIDNotFound = "CategoryID was not found";
        public static string InvalidGroupInput = "Invalid group inputs";
        public static string InvalidGroupID = "Invalid groupID";
        public static string InvalidOrganisationInput = "Invalid organisation inputs";
        public static string InvalidOrganisationID = "Invalid organisationID";
        public static string InvalidRoleInput = "Invalid role inputs";
        public static string InvalidRoleID = "Invalid roleID";
        public static string InvalidUserInput = "Invalid user inputs";
        public static string InvalidUserID = "Invalid userID";
        public static string InvalidAttributeList = "Invalid attributes";


        //Database
        public static string ErrorDBUpdate = "Error updating database";
        public static string ErrorDBCreation = "Error creating database";
        public static string ErrorCheckDBCon = "Error while trying to connect to database";
        public static string ErrorDBInfo = "Error requesting database";
        public static string ErrorDBType = "Error requesting database type";
        public static string ErrorConnectionString = "Error creating connectionstring";
        /// <summary>
        /// ErrorDatabaseForRole and ErrorLinkingDBOrganisation connect databases to roles and
        /// organisations rather than describing a single database operation.
        /// </summary>
        public static string ErrorDatabaseForRole = "No database for the provided role";
        public static string ErrorLinkingDBOrganisation = "Error linking database with organisation";

        //Attribute
        public static string ErrorAttributeList = "An error occurred while trying to get the list of attributes";
        /// <summary>
        /// Attribute and category error texts use the longer 'An error occurred while trying to'
        /// form. The group, role, organisation and user blocks use the shorter 'Error &lt;verb&gt;
        /// &lt;entity&gt;' form.
        /// </summary>
        public static string ErrorAttribute = "An error occurred while trying to get the attribute information";
        public static string ErrorAddAttribute = "An error occurred while trying to add a new attribute";
        public static string ErrorUpdateAttribute = "An error occurred while trying to update the attribute";
        public static string ErrorDeleteAttribute = "An error occurred while trying to delete the attribute";

        //Category
        public static string ErrorCategoryList = "An error occurred while trying to get the list of categories";
        public static string ErrorCategory = "An error occurred while trying to get information of a specific category";
        public static string ErrorAddCategory = "An error occurred while trying to add a new category";
        public static string ErrorUpdateCategory = "An error occurred while trying to update the category";
        public static string ErrorDeleteCategory = "An error occurred while trying to delete the category";

        //Group
        public static string ErrorGroupList = "Error requesting group list";
        public static string ErrorGroup = "Error requesting group";
        public static string ErrorAddGroup = "Error adding group";
        public static string ErrorUpdateGroup = "Error updating group";
        public static string ErrorDeleteGroup = "Error deleting group";

        //Role
        public static string ErrorRoleList = "Error requesting role list";
        public static string ErrorRole = "Error requesting role";
        public static string ErrorAddRole = "Error adding role";
        public static string ErrorUpdateRole = "Error updating role";
        public static string ErrorDeleteRole = "Error deleting role";
        public static string ErrorRoleID = "Error requesting roleIDs";
        /// <summary>
        /// The NotFound texts here and in the organisation and user blocks describe an empty
        /// result. The matching plain Error texts describe a request that failed.
        /// </summary>
        public static string ErrorRoleIDNotFound = "No roles found for selected group";
        /// <summary>
        /// Reports a duplicate role, the only entry in this class that describes a conflict with
        /// existing data.
        /// </summary>
        public static string ErrorExistingRole = "Error, role already exists";

        //Organisation
        public static string ErrorOrganisationList = "Error requesting organisation list";
        public static string ErrorOrganisation = "Error requesting organisation";
        public static string ErrorAddOrganisation = "Error adding organisation";
        public static string ErrorUpdateOrganisation = "Error updating organisation";
        public static string ErrorDeleteOrganisation = "Error deleting organisation";
        public static string ErrorOrganisationGroup = "Error requesting groups of organisation";
        /// <summary>
        /// Each organisation lookup has a NotFound text directly after its error text, so an empty
        /// list can be reported apart from a failed query.
        /// </summary>
        public static string ErrorOrganisationGroupNotFound = "No groups found for selected organisation";
        public static string ErrorOrganisationRole = "Error requesting role of organisation";
        public static string ErrorOrganisationRoleNotFound = "No roles found for selected organisation";
        public static string ErrorOrganisationUser = "Error requesting user of organisation";
        public static string ErrorOrganisationUserNotFound = "No users found for selected organisation";
        public static string ErrorOrganisationDatabase = "Error requesting database of organisation";
        public static string ErrorOrganisationDatabaseNotFound = "No database found for selected organisation";

        //User
        public static string ErrorUserList = "Error requesting user list";
        public static string ErrorUser = "Error requesting user";
        public static string ErrorAddUser = "Error adding user";
        public static string ErrorUpdateUser = "Error updating user";
        public static string ErrorDeleteUser = "Error deleting user";
        public static string ErrorUserNotFound = "User not found";
        public static string ErrorGroupsOfUser = "Error requesting groups of user";
        /// <summary>
        /// As with organisations, the groups and roles of a user each have an error text and a
        /// NotFound text. Permissions have only the error text.
        /// </summary>
        public static string ErrorGroupsOfUserNotFound = "No groups found for selected user";
        public static string ErrorRolesOfUser = "Error requesting roles of user";
        public static string ErrorRolesOfUserNotFound = "No roles found for selected user";
        public static string ErrorPermissionOfUser = "Error requesting permissions of user";

        // License
        public static string ErrorNamedUserViolation = "Error to many named users";
        /// <summary>
        /// The license texts separate a named-user count violation, a server name mismatch and a
        /// version mismatch from general search and validation errors.
        /// </summary>
        public static string ErrorLicenseServerName = "Error handling license, servername does not match";
        public static string ErrorLicenseVersionMismatch = "Error handling license, version does not match the systemversion";
        public static string ErrorRequestLicense = "Error while searching license";
        public static string ErrorUploadingLicense = "An error occurred while validating the license information.";

        // Layout
        public static string ErrorUploadLogo = "An error occured while uploading custom logo";
        public static string ErrorDeleteLogo = "An error occured while deleting custom logo";
        /// <summary>
        /// The linked-document template error texts sit under the Layout heading, next to the logo
        /// texts.
        /// </summary>
        public static string LDTemplateGetError = "An error occured while requesting linked documents template";
        public static string LDTemplateSaveError = "An error occured while saving linked documents template";
        public static string LDTemplateDeleteError = "An error occured while deleting linked documents template";
        public static string LDTemplateTemplateIDMissing = "Linked documents templateId is missing";
        /// <summary>
        /// These three generic texts have exactly the same words as DynPermTemplateIDMissing,
        /// DynPermTemplateNameMissing and DynPermTemplateDataMissing. The message alone does not
        /// show the template kind; only the two TemplateTemplateIDMissing entries name it.
        /// </summary>
        public static string LDTemplateIDMissing = "The template id is missing";
        public static string LDTemplateNameMissing = "The template name is missing";
        public static string LDTemplateDataMissing = "The template data is missing";

        public static string DynPermTemplateGetError = "An error occured while requesting dynamic permissions template";
        public static string DynPermTemplateSaveError = "An error occured while saving dynamic permissions template";
        public static string DynPermTemplateDeleteError = "An error occured while deleting dynamic permissions template";
        /// <summary>
        /// This is the only dynamic permissions text that names its template kind when reporting a
        /// missing field.
        /// </summary>
        public static string DynPermTemplateTemplateIDMissing = "Dynamic permissions templateId is missing";
        public static string DynPermTemplateIDMissing = "The template id is missing";
        public static string DynPermTemplateNameMissing = "The template name is missing";
        public static string DynPermTemplateDataMissing = "The template data is missing";
        /// <summary>
        /// Ends with a colon and a space, so it reads as a prefix with the user ID appended after
        /// it.
        /// </summary>
        public static string OverwriteUserError = "Could not overwrite manually created User with the ID: ";

        /// <summary>
        /// Like OverwriteUserError, it is a prefix ending in a colon and space, to be followed by
        /// the LDAP path that could not be reached.
        /// </summary>
        public static string ErrorResolvingPath = "An error occured while connecting to the LDAP-path: ";
    }
}
