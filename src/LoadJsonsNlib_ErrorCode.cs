/*
 * Maps numeric error codes to an NlibErrorInfo that pairs a text code with a LoadRecoverActions
 * value and, for some entries, a skip flag. HTTP status codes (403 to 503) share the same integer
 * key space as the application codes, which are grouped in bands such as 1000s for system, 10000s
 * for session, 20000s for database and 40000s for user. The table is filled once by a static field
 * initializer and has no methods, so any lookup logic sits with the code that reads List. Reading
 * a key needs no prior setup beyond touching the class.
 */
using System.Collections.Generic;

/// <summary>
/// Holds only data. Adding a code means adding one entry to the initializer below, using a key that
/// is not already present. Entries are grouped by comment and are not in numeric order, for example
/// 280004 before 280002, and 300003 before 50000. Dictionary lookups ignore insertion order, so the
/// grouping only helps readers. Any new entry needs a LoadRecoverActions value; skip is set only
/// where it should differ from its default.
/// </summary>
public static class LoadJsonsNlib_ErrorCode
{
    /// <summary>
    /// The collection initializer calls Add once per entry, so a duplicate key throws
    /// ArgumentException while the static field is built. That surfaces as a
    /// TypeInitializationException the first time the class is used. A code missing from the table
    /// makes the indexer throw KeyNotFoundException, whereas TryGetValue returns false. For
    /// example, 11000 maps to MAINTENANCE with toMaintenance; 40003 and 40008 both map to
    /// toVersionUp, while 40009 maps to toTitle. Every entry marked skip=true also uses noAction,
    /// but many noAction entries, such as all Friend codes, leave skip unset. readonly fixes only
    /// the reference, so entries can still be added or replaced at runtime.
    /// </summary>
    public static readonly Dictionary<int, NlibErrorInfo> List = new Dictionary<int, NlibErrorInfo>()
    {
        // HTTP
		{ 403, new NlibErrorInfo (){code="HTTP_STATUS_FORBIDDEN",action=LoadRecoverActions.toError}},
		{ 404, new NlibErrorInfo (){code="HTTP_STATUS_NOT_FOUND_FOUND",action=LoadRecoverActions.toError}},
		{ 500, new NlibErrorInfo (){code="HTTP_STATUS_INTERNAL_SERVER_ERROR",action=LoadRecoverActions.toError}},
		{ 503, new NlibErrorInfo (){code="HTTP_STATUS_SERVICE_UNAVAILABLE",action=LoadRecoverActions.toError}},

		// System
		{ 1000, new NlibErrorInfo (){code="SYSTEM_ERROR",action=LoadRecoverActions.toError}},
		{ 1001, new NlibErrorInfo (){code="FATAL_ERROR",action=LoadRecoverActions.toError}},
		{ 1002, new NlibErrorInfo (){code="NOT_SUPPORTED",action=LoadRecoverActions.toError}},
		{ 1003, new NlibErrorInfo (){code="UNKNOWN",action=LoadRecoverActions.toError}},

		// Session
		{ 10000, new NlibErrorInfo (){code="INVALID_SESSION",action=LoadRecoverActions.toLogin}},
		{ 10001, new NlibErrorInfo (){code="INVALID_IP",action=LoadRecoverActions.toLogin}},
		{ 10002, new NlibErrorInfo (){code="INVALID_SESSION_KEY",action=LoadRecoverActions.toLogin}},
		{ 10003, new NlibErrorInfo (){code="INVALID_SESSION_STATE",action=LoadRecoverActions.toLogin}},
		{ 10004, new NlibErrorInfo (){code="INVALID_SESSION_VERSION",action=LoadRecoverActions.toLogin}},
		{ 10005, new NlibErrorInfo (){code="SESSION_AUTH_FAILED",action=LoadRecoverActions.toLogin}},
		{ 10006, new NlibErrorInfo (){code="SESSION_EXISTS",action=LoadRecoverActions.toLogin}},

		{ 11000, new NlibErrorInfo (){code="MAINTENANCE",action=LoadRecoverActions.toMaintenance}},
		{ 12000, new NlibErrorInfo (){code="BUSY",action=LoadRecoverActions.toError}},

		// Database
		{ 20000, new NlibErrorInfo (){code="DB_ERROR",action=LoadRecoverActions.toTitle}},
		{ 20001, new NlibErrorInfo (){code="DB_CONNECT_FAILED",action=LoadRecoverActions.toTitle}},
		{ 20002, new NlibErrorInfo (){code="DB_READ_FAILED",action=LoadRecoverActions.toTitle}},
		{ 20003, new NlibErrorInfo (){code="DB_WRITE_FAILED",action=LoadRecoverActions.toTitle}},

		// IXDARIO
		{ 280001, new NlibErrorInfo (){code="IXDARIO NEED LOGIN",skip=true,action=LoadRecoverActions.noAction}},
		{ 280004, new NlibErrorInfo (){code="IXDARIO FORBIDDEN",action=LoadRecoverActions.toResetAccount}},
		{ 280002, new NlibErrorInfo (){code="IXDARIO DONT CREATED",action=LoadRecoverActions.toResetAccount}},
		{ 280003, new NlibErrorInfo (){code="IXDARIO NOT ACCESS TOKEN",action=LoadRecoverActions.toResetAccount}},
		{ 280006, new NlibErrorInfo (){code="IXDARIO NOT FOUNT",skip=true,action=LoadRecoverActions.noAction}},
		{ 280007, new NlibErrorInfo (){code="IXDARIO IXDARIO SEND ERROR",skip=true,action=LoadRecoverActions.noAction}},

		// Parameter
		{ 30000, new NlibErrorInfo (){code="INVALID_PARAM",action=LoadRecoverActions.toError}},

		// User
		{ 40000, new NlibErrorInfo (){code="LOGIN_FAILED",action=LoadRecoverActions.toTitle}},
		{ 40001, new NlibErrorInfo (){code="CREATE_ACCOUNT_LOCK",action=LoadRecoverActions.toTitle}},
		{ 40002, new NlibErrorInfo (){code="ACCOUNT_LOCK",action=LoadRecoverActions.toTitle}},
		{ 40003, new NlibErrorInfo (){code="INVALID_VERSION",action=LoadRecoverActions.toVersionUp}},
		{ 40004, new NlibErrorInfo (){code="ACCOUNT_NEED_FIX",skip=true,action=LoadRecoverActions.noAction}},
		{ 40005, new NlibErrorInfo (){code="ACCOUNT_LOGIN_LOCK",action=LoadRecoverActions.toTitle}},
		{ 40006, new NlibErrorInfo (){code="ACCOUNT_SESSION_LOCK",action=LoadRecoverActions.toTitle}},
		{ 40007, new NlibErrorInfo (){code="ACCOUNT_NOT_FOUND",action=LoadRecoverActions.toResetAccount}},
		{ 40008, new NlibErrorInfo (){code="INVALID_APP_VERSION",action=LoadRecoverActions.toVersionUp}},
		{ 40009, new NlibErrorInfo (){code="INVALID_RES_VERSION",action=LoadRecoverActions.toTitle}},
		{ 40010, new NlibErrorInfo (){code="TAKEOVER_DATA_NOT_FOUND",skip=true,action=LoadRecoverActions.noAction}},
		{ 40011, new NlibErrorInfo (){code="INVALID_TAKEOVER_STATE",skip=true,action=LoadRecoverActions.noAction}},
		{ 40012, new NlibErrorInfo (){code="ACCOUNT_EXISTS",action=LoadRecoverActions.toTitle}},

		// UserTakeover
		{ 300003, new NlibErrorInfo (){code="TAKEOVER_DATA_WAS_ALREADY_TAKEOVER",action=LoadRecoverActions.toResetAccountOnTakeoverd}},
		{ 300004, new NlibErrorInfo (){code="NEED_START_TAKEOVER",action=LoadRecoverActions.toNeedTakeOver}},
		{ 300005, new NlibErrorInfo (){code="SAME_BACKUP_ACCOUNT_DATA",action=LoadRecoverActions.toSameBackupAccount}},

		// Payment
		{ 50000, new NlibErrorInfo (){code="PAYMENT_FAILED",action=LoadRecoverActions.toError}},
		{ 50001, new NlibErrorInfo (){code="PAYMENT_ACCESS_FAIED",action=LoadRecoverActions.toError}},
		{ 50002, new NlibErrorInfo (){code="PAYMENT_INVALID_RESPONSE",action=LoadRecoverActions.toError}},
		{ 50003, new NlibErrorInfo (){code="UNKNOWN_PRODUCT_ID",action=LoadRecoverActions.toError}},
		{ 50004, new NlibErrorInfo (){code="PAYMENT_PROCESSED",action=LoadRecoverActions.toError}},
		{ 50005, new NlibErrorInfo (){code="INVALID_BUNDLE_ID",action=LoadRecoverActions.toError}},

		// Game
		{ 110000, new NlibErrorInfo (){code="GAME_ERROR",action=LoadRecoverActions.toError}},
		{ 110002, new NlibErrorInfo (){code="GAME_NO_LOGIN_BONUS",action=LoadRecoverActions.toError}},
		{ 119000, new NlibErrorInfo (){code="GAME_INVALID",action=LoadRecoverActions.toError}},
		{ 119001, new NlibErrorInfo (){code="GAME_USER_ACCOUNT_STOP",action=LoadRecoverActions.toAccountStop}},
		{ 119998, new NlibErrorInfo (){code="GAME_USER_INIT_FAILED",action=LoadRecoverActions.toError}},
		{ 119999, new NlibErrorInfo (){code="GAME_INTERNAL_ERROR",action=LoadRecoverActions.toError}},

		// Regist
		{ 121000, new NlibErrorInfo (){code="NEED_REGIST_AGE_LIMIT",action=LoadRecoverActions.noAction}},

		// Inventory
		{ 130000, new NlibErrorInfo (){code="INVENTORY_EXTEBD_NEED_COST",action=LoadRecoverActions.noAction}},
		{ 130001, new NlibErrorInfo (){code="INVENTORY_EXTEBD_PAID_EXTEND_MAX",action=LoadRecoverActions.noAction}},
		{ 139000, new NlibErrorInfo (){code="INVENTORY_INVALID",action=LoadRecoverActions.noAction}},
		{ 139998, new NlibErrorInfo (){code="INVENTORY_EXTEBD_SELECT_USERDATA",action=LoadRecoverActions.noAction}},
		{ 139999, new NlibErrorInfo (){code="INVENTORY_EXTEBD_UPDATE_USERDATA",action=LoadRecoverActions.noAction}},

		// Present
		{ 140000, new NlibErrorInfo (){code="PRESENT_ERROR",action=LoadRecoverActions.noAction}},
		{ 140001, new NlibErrorInfo (){code="PRESENT_EMPTY",action=LoadRecoverActions.noAction}},
		{ 140002, new NlibErrorInfo (){code="PRESENT_RECEIVED",action=LoadRecoverActions.noAction}},
		{ 140003, new NlibErrorInfo (){code="PRESENT_NO_PRESENT",action=LoadRecoverActions.noAction}},
		{ 149000, new NlibErrorInfo (){code="PRESENT_INVALID",action=LoadRecoverActions.noAction}},
		{ 149005, new NlibErrorInfo (){code="PRESENT_FALIED_TO_SELECT_USERDATA",action=LoadRecoverActions.noAction}},
		{ 149006, new NlibErrorInfo (){code="PRESENT_FALIED_TO_UPDATE_USERDATA",action=LoadRecoverActions.noAction}},
		{ 149999, new NlibErrorInfo (){code="PRESENT_INTERNAL_ERROR",action=LoadRecoverActions.noAction}},

		// Friend
		{ 150000, new NlibErrorInfo (){code="FRIEND_ERROR",action=LoadRecoverActions.noAction}},
		{ 150001, new NlibErrorInfo (){code="FRIEND_MY_DATA_MAX",action=LoadRecoverActions.noAction}},
		{ 150002, new NlibErrorInfo (){code="FRIEND_DATA_MAX",action=LoadRecoverActions.noAction}},
		{ 150003, new NlibErrorInfo (){code="FRIEND_ALREADY_FRINED",action=LoadRecoverActions.noAction}},
		{ 150004, new NlibErrorInfo (){code="FRIEND_ALREADY_REQUEST",action=LoadRecoverActions.noAction}},
		{ 150005, new NlibErrorInfo (){code="FRIEND_REQUEST_MAX",action=LoadRecoverActions.noAction}},
		{ 150006, new NlibErrorInfo (){code="FRIEND_NO_FRIEND_REQUEST",action=LoadRecoverActions.noAction}},
		{ 151000, new NlibErrorInfo (){code="FRIEND_EXTEBD_NEED_COST",action=LoadRecoverActions.noAction}},
		{ 151001, new NlibErrorInfo (){code="FRIEND_EXTEBD_PAID_EXTEND_MAX",action=LoadRecoverActions.noAction}},
		{ 151002, new NlibErrorInfo (){code="FRIEND_EXTEBD_UPDATE_DATA",action=LoadRecoverActions.noAction}},
		{ 159988, new NlibErrorInfo (){code="FRIEND_TARGET_OWN_USER",action=LoadRecoverActions.noAction}},
		{ 159989, new NlibErrorInfo (){code="FRIEND_INVALID_UID",action=LoadRecoverActions.noAction}},
		{ 159990, new NlibErrorInfo (){code="FRIEND_FALIED_TO_SELECT_USER_DATA",action=LoadRecoverActions.noAction}},
		{ 159991, new NlibErrorInfo (){code="FRIEND_FALIED_TO_UPDATE_USER_DATA",action=LoadRecoverActions.noAction}},
		{ 159992, new NlibErrorInfo (){code="FRIEND_FALIED_TO_SELECT_HELPER_DATA",action=LoadRecoverActions.noAction}},
		{ 159993, new NlibErrorInfo (){code="FRIEND_FALIED_TO_SELECT_SNS_USER_DATA",action=LoadRecoverActions.noAction}},
		{ 159994, new NlibErrorInfo (){code="FRIEND_FALIED_TO_UPDATE_SNS_USER_DATA",action=LoadRecoverActions.noAction}},
		{ 159995, new NlibErrorInfo (){code="FRIEND_FALIED_TO_SELECT_FRIEND_DATA",action=LoadRecoverActions.noAction}},
		{ 159996, new NlibErrorInfo (){code="FRIEND_FALIED_TO_UPDATE_FRIEND_DATA",action=LoadRecoverActions.noAction}},
		{ 159997, new NlibErrorInfo (){code="FRIEND_FALIED_TO_SELECT_APPLY_DATA",action=LoadRecoverActions.noAction}},
		{ 159998, new NlibErrorInfo (){code="FRIEND_FALIED_TO_UPDATE_APPLY_DATA",action=LoadRecoverActions.noAction}},
		{ 159999, new NlibErrorInfo (){code="FRIEND_INTERNAL_ERROR",action=LoadRecoverActions.noAction}},

		// News
		{ 170000, new NlibErrorInfo (){code="NEWS_ERROR",action=LoadRecoverActions.noAction}},
		{ 170001, new NlibErrorInfo (){code="NEWS_NO_NEWS_INFO",action=LoadRecoverActions.noAction}},

		// Library
		{ 180000, new NlibErrorInfo (){code="LIBRARY_ERROR",action=LoadRecoverActions.noAction}},
		{ 180001, new NlibErrorInfo (){code="LIBRARY_NO_LIBRARY_DATA",action=LoadRecoverActions.noAction}},

		// Banner
		{ 190000, new NlibErrorInfo (){code="BANNER_ERROR",action=LoadRecoverActions.noAction}},
		{ 190001, new NlibErrorInfo (){code="BANNER_NO_BANNER_INFO",action=LoadRecoverActions.noAction}},

		// Gacha
		{ 210000, new NlibErrorInfo (){code="GACHA_ERROR",action=LoadRecoverActions.noAction}},
		{ 211001, new NlibErrorInfo (){code="GACHA_SPACE_SHORT",action=LoadRecoverActions.noAction}},
		{ 211002, new NlibErrorInfo (){code="GACHA_COST_SHORT",action=LoadRecoverActions.noAction}},
		{ 211003, new NlibErrorInfo (){code="GACHA_INVALID_TERM",action=LoadRecoverActions.noAction}},
		{ 219995, new NlibErrorInfo (){code="GACHA_FALIED_TO_UPDATE_RESULT_DATA",action=LoadRecoverActions.noAction}},
		{ 219996, new NlibErrorInfo (){code="GACHA_FALIED_TO_UPDATE_GACHA_USER_DATA",action=LoadRecoverActions.noAction}},
		{ 219997, new NlibErrorInfo (){code="GACHA_FALIED_TO_SELECT_PRIZE_DATA",action=LoadRecoverActions.noAction}},
		{ 219998, new NlibErrorInfo (){code="GACHA_FALIED_TO_SELECT_GACHA_DATA",action=LoadRecoverActions.noAction}},
		{ 219999, new NlibErrorInfo (){code="GACHA_INTERNAL_ERROR",action=LoadRecoverActions.noAction}},
	};
}
