/*
 * Defines the string keys for the game's localized text as public const fields. Most of their
 * values spell the same text as their names. A static Keys list holds key strings, and four
 * prefixes and a "{n}" token are meant to be joined with a suffix or used inside text rather than
 * used as keys on their own. Callers write a field such as Consts.sso_login instead of the
 * literal, so a misspelt field name fails to compile, while a misspelt literal would compile and
 * just be a different string. Because const values are copied into each caller at compile time,
 * changing a value here takes effect in another assembly only once that assembly is rebuilt.
 */
using System.Collections.Generic;

namespace Localization
{
    /// <summary>
    /// Has only const fields, which C# treats as static, and the one static Keys field, so every
    /// member is reached through the type name, as in Consts.ui_common_ok, and no instance is ever
    /// needed.
    /// </summary>
    public class Consts
    {
        /// <summary>
        /// Sign-in dialog keys share the sso_ prefix. Each value matches its field name character
        /// for character, so Consts.sso_dialog_ok == "sso_dialog_ok" is true, and that same string
        /// is also an entry in Keys.
        /// </summary>
        public const string sso_dialog_ok = "sso_dialog_ok";
        public const string sso_dialog_fail = "sso_dialog_fail";
        /// <summary>
        /// sso_activation_email_sent and sso_resend_activation_email further down are two separate
        /// keys; they share words but neither is built from the other.
        /// </summary>
        public const string sso_activation_email_sent = "sso_activation_email_sent";
        public const string sso_choose_login_password = "sso_choose_login_password";
        /// <summary>
        /// sso_email_send_error and sso_email_subscribe share the sso_email_ start with no other
        /// link, and sso_subscribe_newsletter is yet another key, so each needs its own entry
        /// wherever keys are listed.
        /// </summary>
        public const string sso_email_send_error = "sso_email_send_error";
        public const string sso_email_subscribe = "sso_email_subscribe";
        /// <summary>
        /// This key and sso_login_email_input_placeholder on the next line are separate strings
        /// even though their words overlap; swapping one field for the other changes which entry is
        /// used.
        /// </summary>
        public const string sso_enter_email_or_login = "sso_enter_email_or_login";
        /// <summary>
        /// Placeholder keys come in four forms: sso_login_email_input_placeholder,
        /// sso_login_input_placeholder, sso_password_input_placeholder and, further down,
        /// sso_email_input_placeholder. Each is its own entry in Keys.
        /// </summary>
        public const string sso_login_email_input_placeholder = "sso_login_email_input_placeholder";
        public const string sso_login_failed = "sso_login_failed";
        public const string sso_login_input_placeholder = "sso_login_input_placeholder";
        /// <summary>
        /// sso_login_success and sso_login_failed are a result pair, and sso_signup_success further
        /// down is a third, separate key for the sign-up case rather than a variant of this one.
        /// </summary>
        public const string sso_login_success = "sso_login_success";
        public const string sso_password_input_placeholder = "sso_password_input_placeholder";
        public const string sso_welcome_message = "sso_welcome_message";
        public const string sso_dialog_title = "sso_dialog_title";
        /// <summary>
        /// sso_login_username and sso_login_email are separate keys, and neither is equal to the
        /// sso_login key declared further down.
        /// </summary>
        public const string sso_login_username = "sso_login_username";
        public const string sso_login_email = "sso_login_email";
        /// <summary>
        /// sso_login_validated and sso_login_not_validated differ only by the "not_" in the middle;
        /// a test such as key.EndsWith("validated") matches both of them.
        /// </summary>
        public const string sso_login_validated = "sso_login_validated";
        public const string sso_login_not_validated = "sso_login_not_validated";
        /// <summary>
        /// Shared button keys take the ui_common_ prefix. ui_common_ok is a different string from
        /// sso_dialog_ok, so the two can carry different text. ui_common_error, ui_common_success
        /// and ui_common_quit belong to the same group but are declared further down.
        /// </summary>
        public const string ui_common_play = "ui_common_play";
        public const string ui_common_ok = "ui_common_ok";
        public const string ui_common_cancel = "ui_common_cancel";
        public const string ui_common_yes = "ui_common_yes";
        public const string ui_common_no = "ui_common_no";
        /// <summary>
        /// "sso_login" is also the start of many other keys here, so a StartsWith("sso_login")
        /// check would match sso_login_failed, sso_login_email and the rest as well as this one;
        /// only an exact comparison picks this key alone.
        /// </summary>
        public const string sso_login = "sso_login";
        /// <summary>
        /// sso_logout is separate from ui_logout_confirm_title and ui_logout_confirm_message
        /// further down, which carry the ui_ prefix rather than sso_.
        /// </summary>
        public const string sso_logout = "sso_logout";
        public const string sso_resend_activation_email = "sso_resend_activation_email";
        public const string sso_subscribe_newsletter = "sso_subscribe_newsletter";
        public const string sso_email_input_placeholder = "sso_email_input_placeholder";
        /// <summary>
        /// sso_forgot_password and sso_password_reset_email_sent further down are two keys with no
        /// shared prefix, so a search on one will not find the other.
        /// </summary>
        public const string sso_forgot_password = "sso_forgot_password";
        /// <summary>
        /// sso_login_exists and sso_error_login_exists, a few lines down, are two distinct keys
        /// that differ only by the "error_" part, so both are present in Keys and each can hold its
        /// own text.
        /// </summary>
        public const string sso_login_exists = "sso_login_exists";
        /// <summary>
        /// sso_login_too_short and sso_password_too_weak end in different words ("short", "weak"),
        /// so no shared suffix groups them.
        /// </summary>
        public const string sso_login_too_short = "sso_login_too_short";
        public const string sso_password_too_weak = "sso_password_too_weak";
        /// <summary>
        /// The invalid email title and message are kept as two keys, one for each part of the same
        /// notice; both are in Keys.
        /// </summary>
        public const string sso_invalid_email_title = "sso_invalid_email_title";
        public const string sso_invalid_email_message = "sso_invalid_email_message";
        /// <summary>
        /// One key covers login, email and password together; no separate key exists for each of
        /// the three fields being missing.
        /// </summary>
        public const string sso_error_enter_login_email_password = "sso_error_enter_login_email_password";
        public const string sso_error_login_exists = "sso_error_login_exists";
        public const string sso_signup_success = "sso_signup_success";
        /// <summary>
        /// The nordadex name is kept as written in both this key and sso_have_nordadex_account. The
        /// Keys list uses exactly this spelling, so renaming either one means changing three
        /// places.
        /// </summary>
        public const string sso_nordadex_account_title = "sso_nordadex_account_title";
        public const string sso_have_nordadex_account = "sso_have_nordadex_account";
        /// <summary>
        /// sso_password_reset_email_sent and sso_error_account_not_found are declared next to each
        /// other but share nothing beyond the sso_ prefix.
        /// </summary>
        public const string sso_password_reset_email_sent = "sso_password_reset_email_sent";
        public const string sso_error_account_not_found = "sso_error_account_not_found";
        /// <summary>
        /// ui_common_error and ui_common_success sit apart from the other ui_common_ fields;
        /// declaration order has no effect on const values, so moving them changes nothing.
        /// </summary>
        public const string ui_common_error = "ui_common_error";
        public const string ui_common_success = "ui_common_success";
        /// <summary>
        /// sso_enter_password differs from sso_password_input_placeholder; both exist, and neither
        /// is formed from the other.
        /// </summary>
        public const string sso_enter_password = "sso_enter_password";
        /// <summary>
        /// Settings screen keys use the settings_ prefix; settings_language is a separate key from
        /// the language_ keys further down, which name the languages themselves.
        /// </summary>
        public const string settings_support = "settings_support";
        public const string settings_title = "settings_title";
        public const string settings_language = "settings_language";
        public const string settings_achievements = "settings_achievements";
        /// <summary>
        /// Title keys are cat_title_ plus a suffix in its own mixed case. For example
        /// cat_title_prefix + "YarnBall" gives "cat_title_YarnBall", the value here, while
        /// "yarnball" as the suffix gives a string that is not in Keys.
        /// </summary>
        public const string cat_title_YarnBall = "cat_title_YarnBall";
        public const string cat_title_Mouse = "cat_title_Mouse";
        public const string cat_title_ScratchPost = "cat_title_ScratchPost";
        public const string cat_title_CatTower = "cat_title_CatTower";
        public const string cat_title_FeatherWand = "cat_title_FeatherWand";
        public const string cat_title_Catnip = "cat_title_Catnip";
        /// <summary>
        /// LostCat, Catnip and SprayBottle each have a title key in this block and a text key
        /// further down (cat_text_Catnip, cat_text_LostCat, cat_text_SprayBottle), so both prefixes
        /// work with these suffixes.
        /// </summary>
        public const string cat_title_LostCat = "cat_title_LostCat";
        public const string cat_title_SprayBottle = "cat_title_SprayBottle";
        /// <summary>
        /// Alien through SuperHero have title keys only. None of them has a cat_text_ key, so
        /// cat_text_prefix + "Pirate" gives "cat_text_Pirate", which is not in Keys, while
        /// cat_text_costume and cat_text_toy exist as single lowercase keys.
        /// </summary>
        public const string cat_title_Alien = "cat_title_Alien";
        public const string cat_title_Bunny = "cat_title_Bunny";
        public const string cat_title_Crown = "cat_title_Crown";
        public const string cat_title_DuckHat = "cat_title_DuckHat";
        public const string cat_title_FancySuit = "cat_title_FancySuit";
        public const string cat_title_Frog = "cat_title_Frog";
        public const string cat_title_Pirate = "cat_title_Pirate";
        public const string cat_title_Sailor = "cat_title_Sailor";
        public const string cat_title_SuperHero = "cat_title_SuperHero";
        /// <summary>
        /// Of the names from Alvin to Zeus, only Alvin, Dinah and Luna also have cat_text_ keys.
        /// For example cat_text_prefix + "Bell" gives "cat_text_Bell", which is not in Keys.
        /// </summary>
        public const string cat_title_Alvin = "cat_title_Alvin";
        public const string cat_title_Bell = "cat_title_Bell";
        public const string cat_title_Blackberry = "cat_title_Blackberry";
        public const string cat_title_Bronte = "cat_title_Bronte";
        public const string cat_title_ChairMeow = "cat_title_ChairMeow";
        public const string cat_title_Chester = "cat_title_Chester";
        public const string cat_title_Cooper = "cat_title_Cooper";
        public const string cat_title_CuddleFace = "cat_title_CuddleFace";
        public const string cat_title_Dinah = "cat_title_Dinah";
        public const string cat_title_Gershon = "cat_title_Gershon";
        public const string cat_title_Henriette = "cat_title_Henriette";
        public const string cat_title_Jazz = "cat_title_Jazz";
        public const string cat_title_Keaton = "cat_title_Keaton";
        public const string cat_title_Lily = "cat_title_Lily";
        public const string cat_title_Luna = "cat_title_Luna";
        public const string cat_title_Pablo = "cat_title_Pablo";
        public const string cat_title_Pumpkin = "cat_title_Pumpkin";
        public const string cat_title_Shadow = "cat_title_Shadow";
        public const string cat_title_Snowflake = "cat_title_Snowflake";
        public const string cat_title_Sox = "cat_title_Sox";
        public const string cat_title_Sparkle = "cat_title_Sparkle";
        public const string cat_title_Zeus = "cat_title_Zeus";
        /// <summary>
        /// Antoinette through Zoroaster each have a matching cat_text_ key except Sweetheart, so
        /// "cat_text_Sweetheart" is not a key while "cat_text_Truffle" is.
        /// </summary>
        public const string cat_title_Antoinette = "cat_title_Antoinette";
        public const string cat_title_Cow = "cat_title_Cow";
        public const string cat_title_Eliot = "cat_title_Eliot";
        public const string cat_title_Florence = "cat_title_Florence";
        public const string cat_title_Hemingway = "cat_title_Hemingway";
        /// <summary>
        /// The suffix LeVarPurrton must keep this exact casing, since string equality and
        /// List.Contains compare strings ordinally; "cat_title_Levarpurrton" does not match.
        /// </summary>
        public const string cat_title_LeVarPurrton = "cat_title_LeVarPurrton";
        public const string cat_title_Macak = "cat_title_Macak";
        public const string cat_title_Moonbeam = "cat_title_Moonbeam";
        public const string cat_title_Penny = "cat_title_Penny";
        public const string cat_title_Sweetheart = "cat_title_Sweetheart";
        public const string cat_title_Truffle = "cat_title_Truffle";
        public const string cat_title_Waffle = "cat_title_Waffle";
        public const string cat_title_Zoroaster = "cat_title_Zoroaster";
        /// <summary>
        /// Text keys use the cat_text_ prefix with the same suffix spelling as the titles, so
        /// cat_text_prefix + "Alvin" and cat_title_prefix + "Alvin" give this key and its title
        /// partner.
        /// </summary>
        public const string cat_text_Alvin = "cat_text_Alvin";
        public const string cat_text_Dinah = "cat_text_Dinah";
        public const string cat_text_Luna = "cat_text_Luna";
        public const string cat_text_Antoinette = "cat_text_Antoinette";
        public const string cat_text_Cow = "cat_text_Cow";
        public const string cat_text_Eliot = "cat_text_Eliot";
        public const string cat_text_Florence = "cat_text_Florence";
        public const string cat_text_Hemingway = "cat_text_Hemingway";
        public const string cat_text_LeVarPurrton = "cat_text_LeVarPurrton";
        public const string cat_text_Macak = "cat_text_Macak";
        public const string cat_text_Moonbeam = "cat_text_Moonbeam";
        public const string cat_text_Penny = "cat_text_Penny";
        public const string cat_text_Truffle = "cat_text_Truffle";
        public const string cat_text_Waffle = "cat_text_Waffle";
        public const string cat_text_Zoroaster = "cat_text_Zoroaster";
        /// <summary>
        /// The food titles have an underscore before the X count in the constant's name, e.g.
        /// cat_title_Tuna_X2, and a hyphen in its value, "cat_title_Tuna-X2", as the Keys list has it.
        /// </summary>
        public const string cat_title_Tuna_X2 = "cat_title_Tuna-X2";
        /// <summary>
        /// Tuna, Milk and Chicken each have X1 and X2 title keys, while Wild has only X1. Joining
        /// cat_title_prefix with "Milk-X2" gives a key, but joining it with "Milk_X2", the spelling
        /// in the field name, does not.
        /// </summary>
        public const string cat_title_Tuna_X1 = "cat_title_Tuna-X1";
        public const string cat_title_Milk_X1 = "cat_title_Milk-X1";
        public const string cat_title_Milk_X2 = "cat_title_Milk-X2";
        public const string cat_title_Chicken_X1 = "cat_title_Chicken-X1";
        public const string cat_title_Chicken_X2 = "cat_title_Chicken-X2";
        public const string cat_title_Wild_X1 = "cat_title_Wild-X1";
        /// <summary>
        /// These three text keys pair with cat_title_Catnip, cat_title_LostCat and
        /// cat_title_SprayBottle declared further up.
        /// </summary>
        public const string cat_text_Catnip = "cat_text_Catnip";
        public const string cat_text_LostCat = "cat_text_LostCat";
        public const string cat_text_SprayBottle = "cat_text_SprayBottle";
        /// <summary>
        /// Tutorial message keys are tut_msg followed by a plain number with no zero padding, so
        /// message 7 is "tut_msg7", not "tut_msg07". tut_msg2 being declared before tut_msg1 has no
        /// effect.
        /// </summary>
        public const string tut_msg2 = "tut_msg2";
        public const string tut_msg1 = "tut_msg1";
        public const string tut_msg3 = "tut_msg3";
        public const string tut_msg4 = "tut_msg4";
        public const string tut_msg5 = "tut_msg5";
        public const string tut_msg6 = "tut_msg6";
        public const string tut_msg7 = "tut_msg7";
        public const string tut_msg8 = "tut_msg8";
        public const string tut_msg9 = "tut_msg9";
        public const string tut_msg10 = "tut_msg10";
        public const string tut_msg11 = "tut_msg11";
        public const string tut_msg12 = "tut_msg12";
        public const string tut_msg13 = "tut_msg13";
        public const string tut_msg14 = "tut_msg14";
        public const string tut_msg15 = "tut_msg15";
        public const string tut_msg16 = "tut_msg16";
        public const string tut_msg17 = "tut_msg17";
        public const string tut_msg18 = "tut_msg18";
        public const string tut_msg19 = "tut_msg19";
        public const string tut_msg20 = "tut_msg20";
        public const string tut_msg21 = "tut_msg21";
        public const string tut_msg22 = "tut_msg22";
        public const string tut_msg23 = "tut_msg23";
        public const string tut_msg24 = "tut_msg24";
        public const string tut_msg25 = "tut_msg25";
        public const string tut_msg26 = "tut_msg26";
        public const string tut_msg27 = "tut_msg27";
        public const string tut_msg28 = "tut_msg28";
        public const string tut_msg29 = "tut_msg29";
        public const string tut_msg30 = "tut_msg30";
        public const string tut_msg31 = "tut_msg31";
        public const string tut_msg32 = "tut_msg32";
        public const string tut_msg33 = "tut_msg33";
        public const string tut_msg34 = "tut_msg34";
        public const string tut_msg35 = "tut_msg35";
        public const string tut_msg36 = "tut_msg36";
        public const string tut_msg37 = "tut_msg37";
        public const string tut_msg38 = "tut_msg38";
        public const string tut_msg39 = "tut_msg39";
        public const string tut_msg40 = "tut_msg40";
        public const string tut_msg41 = "tut_msg41";
        public const string tut_msg42 = "tut_msg42";
        public const string tut_msg43 = "tut_msg43";
        public const string tut_msg44 = "tut_msg44";
        public const string tut_msg45 = "tut_msg45";
        public const string tut_msg46 = "tut_msg46";
        public const string tut_msg47 = "tut_msg47";
        public const string tut_msg48 = "tut_msg48";
        public const string tut_msg49 = "tut_msg49";
        /// <summary>
        /// Numbers 1 to 91 are declared in this run, 92 to 108 follow after the ai_names keys, 109
        /// and 110 after the achievement keys, and 111 after the difficulty keys; all of them are
        /// also in Keys.
        /// </summary>
        public const string tut_msg50 = "tut_msg50";
        public const string tut_msg51 = "tut_msg51";
        public const string tut_msg52 = "tut_msg52";
        public const string tut_msg53 = "tut_msg53";
        public const string tut_msg54 = "tut_msg54";
        public const string tut_msg55 = "tut_msg55";
        public const string tut_msg56 = "tut_msg56";
        public const string tut_msg57 = "tut_msg57";
        public const string tut_msg58 = "tut_msg58";
        public const string tut_msg59 = "tut_msg59";
        public const string tut_msg60 = "tut_msg60";
        public const string tut_msg61 = "tut_msg61";
        public const string tut_msg62 = "tut_msg62";
        public const string tut_msg63 = "tut_msg63";
        public const string tut_msg64 = "tut_msg64";
        public const string tut_msg65 = "tut_msg65";
        public const string tut_msg66 = "tut_msg66";
        public const string tut_msg67 = "tut_msg67";
        public const string tut_msg68 = "tut_msg68";
        public const string tut_msg69 = "tut_msg69";
        public const string tut_msg70 = "tut_msg70";
        public const string tut_msg71 = "tut_msg71";
        public const string tut_msg72 = "tut_msg72";
        public const string tut_msg73 = "tut_msg73";
        public const string tut_msg74 = "tut_msg74";
        public const string tut_msg75 = "tut_msg75";
        public const string tut_msg76 = "tut_msg76";
        public const string tut_msg77 = "tut_msg77";
        public const string tut_msg78 = "tut_msg78";
        public const string tut_msg79 = "tut_msg79";
        public const string tut_msg80 = "tut_msg80";
        public const string tut_msg81 = "tut_msg81";
        public const string tut_msg82 = "tut_msg82";
        public const string tut_msg83 = "tut_msg83";
        public const string tut_msg84 = "tut_msg84";
        public const string tut_msg85 = "tut_msg85";
        public const string tut_msg86 = "tut_msg86";
        public const string tut_msg87 = "tut_msg87";
        public const string tut_msg88 = "tut_msg88";
        public const string tut_msg89 = "tut_msg89";
        public const string tut_msg90 = "tut_msg90";
        public const string tut_msg91 = "tut_msg91";
        /// <summary>
        /// tut_msg201 is the only tutorial key above 111; no field or Keys entry exists for 112 to
        /// 200, so "tut_msg" + 150 gives a string that is in neither.
        /// </summary>
        public const string tut_msg201 = "tut_msg201";
        /// <summary>
        /// paused_title and pausemenu_resume use different prefixes, so grouping the pause screen's
        /// keys by a prefix would not find both.
        /// </summary>
        public const string paused_title = "paused_title";
        public const string pausemenu_resume = "pausemenu_resume";
        /// <summary>
        /// ui_common_quit is a separate key from ui_quit_game and ui_quit_game_confirm further
        /// down, and from quit_tutorial_title.
        /// </summary>
        public const string ui_common_quit = "ui_common_quit";
        /// <summary>
        /// gameconfig_title and gameconfig_ai are the only keys with the gameconfig_ prefix.
        /// </summary>
        public const string gameconfig_title = "gameconfig_title";
        public const string gameconfig_ai = "gameconfig_ai";
        /// <summary>
        /// AI bio keys are indexed from 0, ending at ai_bio_2, while ai_names_ goes up to 3, so
        /// "ai_bio_" + 3 gives a string that is not in Keys even though "ai_names_3" is.
        /// </summary>
        public const string ai_bio_0 = "ai_bio_0";
        public const string ai_bio_1 = "ai_bio_1";
        public const string ai_bio_2 = "ai_bio_2";
        /// <summary>
        /// ai_names_ keys are declared from 2 down to 0, with ai_names_3 further down; the order of
        /// declaration does not change any value.
        /// </summary>
        public const string ai_names_2 = "ai_names_2";
        public const string ai_names_1 = "ai_names_1";
        public const string ai_names_0 = "ai_names_0";
        /// <summary>
        /// These continue the tut_msg numbering from tut_msg91 above, using the same unpadded form.
        /// </summary>
        public const string tut_msg92 = "tut_msg92";
        public const string tut_msg93 = "tut_msg93";
        public const string tut_msg94 = "tut_msg94";
        public const string tut_msg95 = "tut_msg95";
        public const string tut_msg96 = "tut_msg96";
        public const string tut_msg97 = "tut_msg97";
        public const string tut_msg98 = "tut_msg98";
        public const string tut_msg99 = "tut_msg99";
        public const string tut_msg100 = "tut_msg100";
        public const string tut_msg101 = "tut_msg101";
        public const string tut_msg102 = "tut_msg102";
        public const string tut_msg103 = "tut_msg103";
        public const string tut_msg104 = "tut_msg104";
        public const string tut_msg105 = "tut_msg105";
        public const string tut_msg106 = "tut_msg106";
        public const string tut_msg107 = "tut_msg107";
        public const string tut_msg108 = "tut_msg108";
        /// <summary>
        /// ai_names_3 is the highest AI name index; "ai_names_4" is not a key.
        /// </summary>
        public const string ai_names_3 = "ai_names_3";
        /// <summary>
        /// quit_tutorial_title has no matching message key; it stands alone as a title.
        /// </summary>
        public const string quit_tutorial_title = "quit_tutorial_title";
        /// <summary>
        /// cat_text_toy and cat_text_costume use lowercase suffixes, unlike cat_text_Cow or
        /// cat_text_Catnip, so cat_text_prefix + "Toy" gives "cat_text_Toy", which is not in Keys.
        /// </summary>
        public const string cat_text_toy = "cat_text_toy";
        public const string cat_text_costume = "cat_text_costume";
        /// <summary>
        /// ui_ranked is separate from name_opponent_ranked further down; they share only the word
        /// "ranked".
        /// </summary>
        public const string ui_ranked = "ui_ranked";
        /// <summary>
        /// Colour keys are cat_colour_prefix plus an index from 0 to 2. For example
        /// cat_colour_prefix + 2 gives "cat_colour_2", while index 3 gives "cat_colour_3", which is
        /// not in Keys, and the spelling "colour" is part of the key, so "cat_color_0" does not
        /// match either.
        /// </summary>
        public const string cat_colour_0 = "cat_colour_0";
        public const string cat_colour_1 = "cat_colour_1";
        public const string cat_colour_2 = "cat_colour_2";
        /// <summary>
        /// ui_classic, ui_tutorial and ui_quicktutorial are mode labels; "quicktutorial" is one
        /// word, so "ui_quick_tutorial" is not a key.
        /// </summary>
        public const string ui_classic = "ui_classic";
        public const string ui_tutorial = "ui_tutorial";
        public const string ui_quicktutorial = "ui_quicktutorial";
        /// <summary>
        /// Achievement keys come in pairs, achievement_name_ plus an id and achievement_info_ plus
        /// the same id. Within a pair the info field is sometimes declared first, with no effect on
        /// values.
        /// </summary>
        public const string achievement_name_collect_cat_black = "achievement_name_collect_cat_black";
        public const string achievement_info_collect_cat_black = "achievement_info_collect_cat_black";
        /// <summary>
        /// The constant's name uses an underscore ("black_white"); its value has the hyphen of the
        /// Keys list, "achievement_info_collect_cat_black-white".
        /// </summary>
        public const string achievement_info_collect_cat_black_white = "achievement_info_collect_cat_black-white";
        /// <summary>
        /// Same spelling split as the info key above: the name has "black_white", the value
        /// "black-white".
        /// </summary>
        public const string achievement_name_collect_cat_black_white = "achievement_name_collect_cat_black-white";
        public const string achievement_name_collect_cat_orange = "achievement_name_collect_cat_orange";
        public const string achievement_info_collect_cat_orange = "achievement_info_collect_cat_orange";
        /// <summary>
        /// The orange_black and orange_white pairs, and orange_white_black further down, use
        /// underscores in their names. Their values, as Keys, have "orange-black", "orange-white"
        /// and "orange-white-black".
        /// </summary>
        public const string achievement_name_collect_cat_orange_black = "achievement_name_collect_cat_orange-black";
        public const string achievement_info_collect_cat_orange_black = "achievement_info_collect_cat_orange-black";
        public const string achievement_name_collect_cat_orange_white = "achievement_name_collect_cat_orange-white";
        public const string achievement_info_collect_cat_orange_white = "achievement_info_collect_cat_orange-white";
        /// <summary>
        /// Together with black, orange and the hyphenated colour pairs, white completes the
        /// collect_cat_ ids that appear in Keys.
        /// </summary>
        public const string achievement_name_collect_cat_white = "achievement_name_collect_cat_white";
        public const string achievement_info_collect_cat_white = "achievement_info_collect_cat_white";
        /// <summary>
        /// collect_costume is a single id, separate from costumes_for_cats and from the xmas
        /// costume id further down.
        /// </summary>
        public const string achievement_name_collect_costume = "achievement_name_collect_costume";
        public const string achievement_info_collect_costume = "achievement_info_collect_costume";
        /// <summary>
        /// Food collection ids are chicken, milk, tuna and wildfood. The last is "wildfood", while
        /// the feed_cat_ keys further down use "wild", so one suffix cannot serve both groups.
        /// </summary>
        public const string achievement_name_collect_food_chicken = "achievement_name_collect_food_chicken";
        public const string achievement_info_collect_food_chicken = "achievement_info_collect_food_chicken";
        public const string achievement_info_collect_food_milk = "achievement_info_collect_food_milk";
        public const string achievement_name_collect_food_milk = "achievement_name_collect_food_milk";
        public const string achievement_name_collect_food_tuna = "achievement_name_collect_food_tuna";
        public const string achievement_info_collect_food_tuna = "achievement_info_collect_food_tuna";
        public const string achievement_info_collect_food_wildfood = "achievement_info_collect_food_wildfood";
        public const string achievement_name_collect_food_wildfood = "achievement_name_collect_food_wildfood";
        /// <summary>
        /// collect_strays_game is its own id; no other key uses "strays", while stray_adopt and
        /// stray_adoption_requirement use the singular.
        /// </summary>
        public const string achievement_name_collect_strays_game = "achievement_name_collect_strays_game";
        public const string achievement_info_collect_strays_game = "achievement_info_collect_strays_game";
        /// <summary>
        /// Toy ids here are lowercase with underscores, as in "cat_tower" and "scratching_post",
        /// while the title keys use "CatTower" and "ScratchPost", so neither spelling can be turned
        /// into the other by adding a prefix.
        /// </summary>
        public const string achievement_info_collect_toy_cat_tower = "achievement_info_collect_toy_cat_tower";
        public const string achievement_name_collect_toy_cat_tower = "achievement_name_collect_toy_cat_tower";
        public const string achievement_name_collect_toy_feather_wand = "achievement_name_collect_toy_feather_wand";
        public const string achievement_info_collect_toy_feather_wand = "achievement_info_collect_toy_feather_wand";
        public const string achievement_info_collect_toy_mouse = "achievement_info_collect_toy_mouse";
        public const string achievement_name_collect_toy_mouse = "achievement_name_collect_toy_mouse";
        public const string achievement_name_collect_toy_scratching_post = "achievement_name_collect_toy_scratching_post";
        public const string achievement_info_collect_toy_scratching_post = "achievement_info_collect_toy_scratching_post";
        public const string achievement_info_collect_toy_yarn_ball = "achievement_info_collect_toy_yarn_ball";
        public const string achievement_name_collect_toy_yarn_ball = "achievement_name_collect_toy_yarn_ball";
        /// <summary>
        /// costumes_for_cats differs from collect_costume above; both pairs exist with their own
        /// name and info keys.
        /// </summary>
        public const string achievement_name_costumes_for_cats = "achievement_name_costumes_for_cats";
        public const string achievement_info_costumes_for_cats = "achievement_info_costumes_for_cats";
        /// <summary>
        /// feed_cat_ ids are chicken, milk, tuna and wild; none of them matches the food title
        /// suffixes such as "Tuna-X1".
        /// </summary>
        public const string achievement_info_feed_cat_chicken = "achievement_info_feed_cat_chicken";
        public const string achievement_name_feed_cat_chicken = "achievement_name_feed_cat_chicken";
        public const string achievement_name_feed_cat_milk = "achievement_name_feed_cat_milk";
        public const string achievement_info_feed_cat_milk = "achievement_info_feed_cat_milk";
        public const string achievement_info_feed_cat_tuna = "achievement_info_feed_cat_tuna";
        public const string achievement_name_feed_cat_tuna = "achievement_name_feed_cat_tuna";
        public const string achievement_name_feed_cat_wild = "achievement_name_feed_cat_wild";
        public const string achievement_info_feed_cat_wild = "achievement_info_feed_cat_wild";
        /// <summary>
        /// feed_cow is a separate id and not a feed_cat_ case, so it is not picked up by a
        /// StartsWith("achievement_name_feed_cat_") check.
        /// </summary>
        public const string achievement_info_feed_cow = "achievement_info_feed_cow";
        public const string achievement_name_feed_cow = "achievement_name_feed_cow";
        /// <summary>
        /// use_item_spray_bottle uses underscores where the title key has "SprayBottle".
        /// </summary>
        public const string achievement_name_use_item_spray_bottle = "achievement_name_use_item_spray_bottle";
        public const string achievement_info_use_item_spray_bottle = "achievement_info_use_item_spray_bottle";
        /// <summary>
        /// The win_ ids are catnip, games and toys_costumes, each with a name and an info key.
        /// </summary>
        public const string achievement_info_win_catnip = "achievement_info_win_catnip";
        public const string achievement_name_win_catnip = "achievement_name_win_catnip";
        public const string achievement_name_win_games = "achievement_name_win_games";
        public const string achievement_info_win_games = "achievement_info_win_games";
        public const string achievement_info_win_toys_costumes = "achievement_info_win_toys_costumes";
        public const string achievement_name_win_toys_costumes = "achievement_name_win_toys_costumes";
        /// <summary>
        /// The three-colour pair uses underscores in both constants' names. Their values, as Keys,
        /// have "orange-white-black".
        /// </summary>
        public const string achievement_info_collect_cat_orange_white_black = "achievement_info_collect_cat_orange-white-black";
        /// <summary>
        /// The name key for the three-colour id, paired with the info key above.
        /// </summary>
        public const string achievement_name_collect_cat_orange_white_black = "achievement_name_collect_cat_orange-white-black";
        /// <summary>
        /// Tutorial achievement ids are quick, basic, intermediate and full, while the
        /// tutorial_select_ keys further down use introduction, basic, intermediate and full, so
        /// only three of the four suffixes match between the groups.
        /// </summary>
        public const string achievement_name_tutorial_quick = "achievement_name_tutorial_quick";
        public const string achievement_name_tutorial_basic = "achievement_name_tutorial_basic";
        public const string achievement_name_tutorial_intermediate = "achievement_name_tutorial_intermediate";
        public const string achievement_name_tutorial_full = "achievement_name_tutorial_full";
        public const string achievement_info_tutorial_quick = "achievement_info_tutorial_quick";
        public const string achievement_info_tutorial_basic = "achievement_info_tutorial_basic";
        public const string achievement_info_tutorial_intermediate = "achievement_info_tutorial_intermediate";
        public const string achievement_info_tutorial_full = "achievement_info_tutorial_full";
        /// <summary>
        /// tut_msg109 and tut_msg110 continue the numbering after tut_msg108.
        /// </summary>
        public const string tut_msg109 = "tut_msg109";
        public const string tut_msg110 = "tut_msg110";
        /// <summary>
        /// Completion ids start with the number: 25, 50, 75 and 100, each as achievement_name_ and
        /// achievement_info_ plus the number and "_completion", as in
        /// "achievement_info_25_completion".
        /// </summary>
        public const string achievement_info_25_completion = "achievement_info_25_completion";
        public const string achievement_name_25_completion = "achievement_name_25_completion";
        /// <summary>
        /// The 100 info key is declared apart from its name key, which follows a few lines down;
        /// values do not depend on this order.
        /// </summary>
        public const string achievement_info_100_completion = "achievement_info_100_completion";
        public const string achievement_info_75_completion = "achievement_info_75_completion";
        public const string achievement_name_75_completion = "achievement_name_75_completion";
        public const string achievement_name_50_completion = "achievement_name_50_completion";
        public const string achievement_info_50_completion = "achievement_info_50_completion";
        public const string achievement_name_100_completion = "achievement_name_100_completion";
        /// <summary>
        /// ui_quit_game and ui_quit_game_confirm share a start, so StartsWith("ui_quit_game")
        /// matches both of them.
        /// </summary>
        public const string ui_quit_game = "ui_quit_game";
        public const string ui_quit_game_confirm = "ui_quit_game_confirm";
        /// <summary>
        /// name_you and name_opponent_ranked are player labels; name_player_x further down is a
        /// third key in the same name_ group.
        /// </summary>
        public const string name_you = "name_you";
        public const string name_opponent_ranked = "name_opponent_ranked";
        /// <summary>
        /// ui_challenge_mode is a single key; no key with the challenge_ prefix exists.
        /// </summary>
        public const string ui_challenge_mode = "ui_challenge_mode";
        /// <summary>
        /// ui_signin keys are separate from the sso_login keys; ui_signin_success and
        /// ui_signin_failed parallel sso_login_success and sso_login_failed but are different
        /// strings.
        /// </summary>
        public const string ui_signin_message = "ui_signin_message";
        public const string ui_signin = "ui_signin";
        public const string ui_signin_success = "ui_signin_success";
        public const string ui_signin_failed = "ui_signin_failed";
        /// <summary>
        /// ui_place_token and ui_feed_cats are separate single keys with no message or title
        /// partner.
        /// </summary>
        public const string ui_place_token = "ui_place_token";
        /// <summary>
        /// The "x" is part of the key itself, so "name_player_1" is not a key.
        /// </summary>
        public const string name_player_x = "name_player_x";
        public const string ui_feed_cats = "ui_feed_cats";
        /// <summary>
        /// results_title shares the results_ start with the position keys below, so a
        /// StartsWith("results_") check matches it as well.
        /// </summary>
        public const string results_title = "results_title";
        /// <summary>
        /// achievement_earned is separate from achievements_earned_title further down; they differ
        /// in "achievement" versus "achievements" as well as the "_title" ending.
        /// </summary>
        public const string achievement_earned = "achievement_earned";
        public const string select_game_mode = "select_game_mode";
        /// <summary>
        /// Position keys are results_position_prefix plus a number from 1 to 4, counting from 1
        /// unlike cat_colour_ and ai_names_. For example a place of 2 gives "results_position_2",
        /// while 0 or 5 gives a string not in Keys.
        /// </summary>
        public const string results_position_1 = "results_position_1";
        public const string results_position_2 = "results_position_2";
        public const string results_position_3 = "results_position_3";
        public const string results_position_4 = "results_position_4";
        /// <summary>
        /// stray_adopt and stray_adoption_requirement are the only stray_ keys.
        /// </summary>
        public const string stray_adopt = "stray_adopt";
        public const string stray_adoption_requirement = "stray_adoption_requirement";
        /// <summary>
        /// ui_finished is a different key from ui_finish further down; the two differ only by the
        /// "ed".
        /// </summary>
        public const string ui_finished = "ui_finished";
        /// <summary>
        /// Cattery keys use the cattery_ prefix, except empty_cattery further down, which a
        /// StartsWith("cattery_") check does not match.
        /// </summary>
        public const string cattery_label = "cattery_label";
        public const string cattery_cats = "cattery_cats";
        public const string cattery_costumes = "cattery_costumes";
        public const string cattery_toyset = "cattery_toyset";
        /// <summary>
        /// Leaderboard keys are a title plus global and friends views, all with the leaderboards_
        /// prefix in the plural.
        /// </summary>
        public const string leaderboards_title = "leaderboards_title";
        public const string leaderboards_global = "leaderboards_global";
        public const string leaderboards_friends = "leaderboards_friends";
        /// <summary>
        /// tutorial_select_ keys are a title plus introduction, basic, intermediate and full.
        /// </summary>
        public const string tutorial_select_title = "tutorial_select_title";
        public const string tutorial_select_introduction = "tutorial_select_introduction";
        public const string tutorial_select_basic = "tutorial_select_basic";
        public const string tutorial_select_intermediate = "tutorial_select_intermediate";
        public const string tutorial_select_full = "tutorial_select_full";
        public const string ui_congratulations = "ui_congratulations";
        /// <summary>
        /// achievements_earned_title uses the plural, unlike achievement_earned above.
        /// </summary>
        public const string achievements_earned_title = "achievements_earned_title";
        /// <summary>
        /// Language keys are language_ plus the language name starting with a capital letter, with
        /// no separator inside multi-word names, so "language_SimplifiedChinese" is a key and
        /// "language_english" is not; no prefix constant exists for this group.
        /// </summary>
        public const string language_English = "language_English";
        public const string language_German = "language_German";
        public const string language_Italian = "language_Italian";
        public const string language_French = "language_French";
        public const string language_Polish = "language_Polish";
        public const string language_Russian = "language_Russian";
        public const string language_Spanish = "language_Spanish";
        public const string language_Japanese = "language_Japanese";
        /// <summary>
        /// empty_cattery sits among the language keys in declaration order only; it starts with
        /// "empty_" rather than "cattery_".
        /// </summary>
        public const string empty_cattery = "empty_cattery";
        public const string language_Portuguese = "language_Portuguese";
        public const string language_SimplifiedChinese = "language_SimplifiedChinese";
        /// <summary>
        /// Difficulty keys are easy, medium and hard under ai_difficulty_; there is no numeric
        /// index as with ai_bio_ and ai_names_.
        /// </summary>
        public const string ai_difficulty_easy = "ai_difficulty_easy";
        public const string ai_difficulty_medium = "ai_difficulty_medium";
        public const string ai_difficulty_hard = "ai_difficulty_hard";
        /// <summary>
        /// tut_msg111 is the highest of the run that starts at tut_msg1; tut_msg201 is the only key
        /// above it.
        /// </summary>
        public const string tut_msg111 = "tut_msg111";
        /// <summary>
        /// ui_food_left_message and ui_food_left_title are a message-title pair, declared with the
        /// message first.
        /// </summary>
        public const string ui_food_left_message = "ui_food_left_message";
        public const string ui_food_left_title = "ui_food_left_title";
        /// <summary>
        /// ui_finish differs from ui_finished above; both are keys.
        /// </summary>
        public const string ui_finish = "ui_finish";
        /// <summary>
        /// The logout confirmation is a message-title pair under ui_, separate from sso_logout.
        /// </summary>
        public const string ui_logout_confirm_message = "ui_logout_confirm_message";
        public const string ui_logout_confirm_title = "ui_logout_confirm_title";
        /// <summary>
        /// Xmas titles are cat_title_ plus a suffix starting with "Xmas", so cat_title_XmasBell and
        /// cat_title_XmasMouse are separate keys from cat_title_Bell and cat_title_Mouse; none of
        /// them has a cat_text_ key.
        /// </summary>
        public const string cat_title_XmasBell = "cat_title_XmasBell";
        public const string cat_title_XmasDreidel = "cat_title_XmasDreidel";
        public const string cat_title_XmasMouse = "cat_title_XmasMouse";
        public const string cat_title_XmasPresent = "cat_title_XmasPresent";
        public const string cat_title_XmasTinsel = "cat_title_XmasTinsel";
        public const string cat_title_XmasBow = "cat_title_XmasBow";
        public const string cat_title_XmasElf = "cat_title_XmasElf";
        /// <summary>
        /// The suffix is XmasHSweater as written, so cat_title_prefix + "XmasHSweater" gives the
        /// key and any other spelling does not.
        /// </summary>
        public const string cat_title_XmasHSweater = "cat_title_XmasHSweater";
        public const string cat_title_XmasReindeer = "cat_title_XmasReindeer";
        public const string cat_title_XmasSantaHat = "cat_title_XmasSantaHat";
        public const string cat_title_XmasTree = "cat_title_XmasTree";
        /// <summary>
        /// Xmas achievement ids are collect_costume_santahats and collect_toy_bells, presents and
        /// tinsel, each with an info and a name key; the ids are lowercase while the title keys use
        /// "XmasSantaHat" and "XmasBell".
        /// </summary>
        public const string achievement_info_xmas_collect_costume_santahats = "achievement_info_xmas_collect_costume_santahats";
        public const string achievement_info_xmas_collect_toy_bells = "achievement_info_xmas_collect_toy_bells";
        public const string achievement_info_xmas_collect_toy_presents = "achievement_info_xmas_collect_toy_presents";
        public const string achievement_info_xmas_collect_toy_tinsel = "achievement_info_xmas_collect_toy_tinsel";
        public const string achievement_name_xmas_collect_costume_santahats = "achievement_name_xmas_collect_costume_santahats";
        public const string achievement_name_xmas_collect_toy_bells = "achievement_name_xmas_collect_toy_bells";
        public const string achievement_name_xmas_collect_toy_presents = "achievement_name_xmas_collect_toy_presents";
        public const string achievement_name_xmas_collect_toy_tinsel = "achievement_name_xmas_collect_toy_tinsel";
        /// <summary>
        /// This prefix is not a key by itself and is not in Keys, so
        /// Keys.Contains(Consts.cat_text_prefix) is false. It only gives a key once a suffix is
        /// appended, as in cat_text_prefix + "Luna" giving "cat_text_Luna".
        /// </summary>
        public const string cat_text_prefix = "cat_text_";
        /// <summary>
        /// Joined with a suffix this gives a title key, for example cat_title_prefix + "Tuna-X1"
        /// gives "cat_title_Tuna-X1". Joining two const strings with + is evaluated at compile
        /// time, so the result can itself be a const.
        /// </summary>
        public const string cat_title_prefix = "cat_title_";
        /// <summary>
        /// Joined with an index this gives a colour key, for example cat_colour_prefix + 0 gives
        /// "cat_colour_0"; appending an int calls its ToString, so digits are written without
        /// padding.
        /// </summary>
        public const string cat_colour_prefix = "cat_colour_";
        /// <summary>
        /// A token rather than a key, and not in Keys. text.Replace(Consts.wildcard_number, "3")
        /// turns each "{n}" in a string into "3" and leaves a string without the token unchanged.
        /// </summary>
        public const string wildcard_number = "{n}";
        /// <summary>
        /// Joined with a place number this gives a position key, for example
        /// results_position_prefix + 4 gives "results_position_4"; the prefix alone is not in Keys.
        /// </summary>
        public const string results_position_prefix = "results_position_";

        /// <summary>
        /// Full list of valid keys, ordered alphabetically without regard to case. For example
        /// "cat_text_Catnip" comes before "cat_text_costume", which comes before "cat_text_Cow",
        /// and digits sort as text, so "tut_msg1" comes before "tut_msg10", which comes before
        /// "tut_msg100". It is a public static List that any caller can change at run time, and a
        /// lookup on it is a linear, case-sensitive scan. Some entries use hyphens where the
        /// matching constants' names use underscores (the achievement colour pairs and the food
        /// X1/X2 titles); those constants' values have the hyphens too. Duplicates
        /// are not rejected, and List.Contains is true as soon as one copy matches.
        /// </summary>
        public static List<string> Keys = new List<string> {
            "achievement_earned",
            "achievement_info_100_completion",
            "achievement_info_25_completion",
            "achievement_info_50_completion",
            "achievement_info_75_completion",
            "achievement_info_collect_cat_black",
            "achievement_info_collect_cat_black-white",
            "achievement_info_collect_cat_orange",
            "achievement_info_collect_cat_orange-black",
            "achievement_info_collect_cat_orange-white",
            "achievement_info_collect_cat_orange-white-black",
            "achievement_info_collect_cat_white",
            "achievement_info_collect_costume",
            "achievement_info_collect_food_chicken",
            "achievement_info_collect_food_milk",
            "achievement_info_collect_food_tuna",
            "achievement_info_collect_food_wildfood",
            "achievement_info_collect_strays_game",
            "achievement_info_collect_toy_cat_tower",
            "achievement_info_collect_toy_feather_wand",
            "achievement_info_collect_toy_mouse",
            "achievement_info_collect_toy_scratching_post",
            "achievement_info_collect_toy_yarn_ball",
            "achievement_info_costumes_for_cats",
            "achievement_info_feed_cat_chicken",
            "achievement_info_feed_cat_milk",
            "achievement_info_feed_cat_tuna",
            "achievement_info_feed_cat_wild",
            "achievement_info_feed_cow",
            "achievement_info_tutorial_basic",
            "achievement_info_tutorial_full",
            "achievement_info_tutorial_intermediate",
            "achievement_info_tutorial_quick",
            "achievement_info_use_item_spray_bottle",
            "achievement_info_win_catnip",
            "achievement_info_win_games",
            "achievement_info_win_toys_costumes",
            "achievement_info_xmas_collect_costume_santahats",
            "achievement_info_xmas_collect_toy_bells",
            "achievement_info_xmas_collect_toy_presents",
            "achievement_info_xmas_collect_toy_tinsel",
            "achievement_name_100_completion",
            "achievement_name_25_completion",
            "achievement_name_50_completion",
            "achievement_name_75_completion",
            "achievement_name_collect_cat_black",
            "achievement_name_collect_cat_black-white",
            "achievement_name_collect_cat_orange",
            "achievement_name_collect_cat_orange-black",
            "achievement_name_collect_cat_orange-white",
            "achievement_name_collect_cat_orange-white-black",
            "achievement_name_collect_cat_white",
            "achievement_name_collect_costume",
            "achievement_name_collect_food_chicken",
            "achievement_name_collect_food_milk",
            "achievement_name_collect_food_tuna",
            "achievement_name_collect_food_wildfood",
            "achievement_name_collect_strays_game",
            "achievement_name_collect_toy_cat_tower",
            "achievement_name_collect_toy_feather_wand",
            "achievement_name_collect_toy_mouse",
            "achievement_name_collect_toy_scratching_post",
            "achievement_name_collect_toy_yarn_ball",
            "achievement_name_costumes_for_cats",
            "achievement_name_feed_cat_chicken",
            "achievement_name_feed_cat_milk",
            "achievement_name_feed_cat_tuna",
            "achievement_name_feed_cat_wild",
            "achievement_name_feed_cow",
            "achievement_name_tutorial_basic",
            "achievement_name_tutorial_full",
            "achievement_name_tutorial_intermediate",
            "achievement_name_tutorial_quick",
            "achievement_name_use_item_spray_bottle",
            "achievement_name_win_catnip",
            "achievement_name_win_games",
            "achievement_name_win_toys_costumes",
            "achievement_name_xmas_collect_costume_santahats",
            "achievement_name_xmas_collect_toy_bells",
            "achievement_name_xmas_collect_toy_presents",
            "achievement_name_xmas_collect_toy_tinsel",
            "achievements_earned_title",
            "ai_bio_0",
            "ai_bio_1",
            "ai_bio_2",
            "ai_difficulty_easy",
            "ai_difficulty_hard",
            "ai_difficulty_medium",
            "ai_names_0",
            "ai_names_1",
            "ai_names_2",
            "ai_names_3",
            "cat_colour_0",
            "cat_colour_1",
            "cat_colour_2",
            "cat_text_Alvin",
            "cat_text_Antoinette",
            "cat_text_Catnip",
            "cat_text_costume",
            "cat_text_Cow",
            "cat_text_Dinah",
            "cat_text_Eliot",
            "cat_text_Florence",
            "cat_text_Hemingway",
            "cat_text_LeVarPurrton",
            "cat_text_LostCat",
            "cat_text_Luna",
            "cat_text_Macak",
            "cat_text_Moonbeam",
            "cat_text_Penny",
            "cat_text_SprayBottle",
            "cat_text_toy",
            "cat_text_Truffle",
            "cat_text_Waffle",
            "cat_text_Zoroaster",
            "cat_title_Alien",
            "cat_title_Alvin",
            "cat_title_Antoinette",
            "cat_title_Bell",
            "cat_title_Blackberry",
            "cat_title_Bronte",
            "cat_title_Bunny",
            "cat_title_Catnip",
            "cat_title_CatTower",
            "cat_title_ChairMeow",
            "cat_title_Chester",
            "cat_title_Chicken-X1",
            "cat_title_Chicken-X2",
            "cat_title_Cooper",
            "cat_title_Cow",
            "cat_title_Crown",
            "cat_title_CuddleFace",
            "cat_title_Dinah",
            "cat_title_DuckHat",
            "cat_title_Eliot",
            "cat_title_FancySuit",
            "cat_title_FeatherWand",
            "cat_title_Florence",
            "cat_title_Frog",
            "cat_title_Gershon",
            "cat_title_Hemingway",
            "cat_title_Henriette",
            "cat_title_Jazz",
            "cat_title_Keaton",
            "cat_title_LeVarPurrton",
            "cat_title_Lily",
            "cat_title_LostCat",
            "cat_title_Luna",
            "cat_title_Macak",
            "cat_title_Milk-X1",
            "cat_title_Milk-X2",
            "cat_title_Moonbeam",
            "cat_title_Mouse",
            "cat_title_Pablo",
            "cat_title_Penny",
            "cat_title_Pirate",
            "cat_title_Pumpkin",
            "cat_title_Sailor",
            "cat_title_ScratchPost",
            "cat_title_Shadow",
            "cat_title_Snowflake",
            "cat_title_Sox",
            "cat_title_Sparkle",
            "cat_title_SprayBottle",
            "cat_title_SuperHero",
            "cat_title_Sweetheart",
            "cat_title_Truffle",
            "cat_title_Tuna-X1",
            "cat_title_Tuna-X2",
            "cat_title_Waffle",
            "cat_title_Wild-X1",
            "cat_title_XmasBell",
            "cat_title_XmasBow",
            "cat_title_XmasDreidel",
            "cat_title_XmasElf",
            "cat_title_XmasHSweater",
            "cat_title_XmasMouse",
            "cat_title_XmasPresent",
            "cat_title_XmasReindeer",
            "cat_title_XmasSantaHat",
            "cat_title_XmasTinsel",
            "cat_title_XmasTree",
            "cat_title_YarnBall",
            "cat_title_Zeus",
            "cat_title_Zoroaster",
            "cattery_cats",
            "cattery_costumes",
            "cattery_label",
            "cattery_toyset",
            "empty_cattery",
            "gameconfig_ai",
            "gameconfig_title",
            "language_English",
            "language_French",
            "language_German",
            "language_Italian",
            "language_Japanese",
            "language_Polish",
            "language_Portuguese",
            "language_Russian",
            "language_SimplifiedChinese",
            "language_Spanish",
            "leaderboards_friends",
            "leaderboards_global",
            "leaderboards_title",
            "name_opponent_ranked",
            "name_player_x",
            "name_you",
            "paused_title",
            "pausemenu_resume",
            "quit_tutorial_title",
            "results_position_1",
            "results_position_2",
            "results_position_3",
            "results_position_4",
            "results_title",
            "select_game_mode",
            "settings_achievements",
            "settings_language",
            "settings_support",
            "settings_title",
            "sso_activation_email_sent",
            "sso_nordadex_account_title",
            "sso_choose_login_password",
            "sso_dialog_fail",
            "sso_dialog_ok",
            "sso_dialog_title",
            "sso_email_input_placeholder",
            "sso_email_send_error",
            "sso_email_subscribe",
            "sso_enter_email_or_login",
            "sso_enter_password",
            "sso_error_account_not_found",
            "sso_error_enter_login_email_password",
            "sso_error_login_exists",
            "sso_forgot_password",
            "sso_have_nordadex_account",
            "sso_invalid_email_message",
            "sso_invalid_email_title",
            "sso_login",
            "sso_login_email",
            "sso_login_email_input_placeholder",
            "sso_login_exists",
            "sso_login_failed",
            "sso_login_input_placeholder",
            "sso_login_not_validated",
            "sso_login_success",
            "sso_login_too_short",
            "sso_login_username",
            "sso_login_validated",
            "sso_logout",
            "sso_password_input_placeholder",
            "sso_password_reset_email_sent",
            "sso_password_too_weak",
            "sso_resend_activation_email",
            "sso_signup_success",
            "sso_subscribe_newsletter",
            "sso_welcome_message",
            "stray_adopt",
            "stray_adoption_requirement",
            "tut_msg1",
            "tut_msg10",
            "tut_msg100",
            "tut_msg101",
            "tut_msg102",
            "tut_msg103",
            "tut_msg104",
            "tut_msg105",
            "tut_msg106",
            "tut_msg107",
            "tut_msg108",
            "tut_msg109",
            "tut_msg11",
            "tut_msg110",
            "tut_msg111",
            "tut_msg12",
            "tut_msg13",
            "tut_msg14",
            "tut_msg15",
            "tut_msg16",
            "tut_msg17",
            "tut_msg18",
            "tut_msg19",
            "tut_msg2",
            "tut_msg20",
            "tut_msg201",
            "tut_msg21",
            "tut_msg22",
            "tut_msg23",
            "tut_msg24",
            "tut_msg25",
            "tut_msg26",
            "tut_msg27",
            "tut_msg28",
            "tut_msg29",
            "tut_msg3",
            "tut_msg30",
            "tut_msg31",
            "tut_msg32",
            "tut_msg33",
            "tut_msg34",
            "tut_msg35",
            "tut_msg36",
            "tut_msg37",
            "tut_msg38",
            "tut_msg39",
            "tut_msg4",
            "tut_msg40",
            "tut_msg41",
            "tut_msg42",
            "tut_msg43",
            "tut_msg44",
            "tut_msg45",
            "tut_msg46",
            "tut_msg47",
            "tut_msg48",
            "tut_msg49",
            "tut_msg5",
            "tut_msg50",
            "tut_msg51",
            "tut_msg52",
            "tut_msg53",
            "tut_msg54",
            "tut_msg55",
            "tut_msg56",
            "tut_msg57",
            "tut_msg58",
            "tut_msg59",
            "tut_msg6",
            "tut_msg60",
            "tut_msg61",
            "tut_msg62",
            "tut_msg63",
            "tut_msg64",
            "tut_msg65",
            "tut_msg66",
            "tut_msg67",
            "tut_msg68",
            "tut_msg69",
            "tut_msg7",
            "tut_msg70",
            "tut_msg71",
            "tut_msg72",
            "tut_msg73",
            "tut_msg74",
            "tut_msg75",
            "tut_msg76",
            "tut_msg77",
            "tut_msg78",
            "tut_msg79",
            "tut_msg8",
            "tut_msg80",
            "tut_msg81",
            "tut_msg82",
            "tut_msg83",
            "tut_msg84",
            "tut_msg85",
            "tut_msg86",
            "tut_msg87",
            "tut_msg88",
            "tut_msg89",
            "tut_msg9",
            "tut_msg90",
            "tut_msg91",
            "tut_msg92",
            "tut_msg93",
            "tut_msg94",
            "tut_msg95",
            "tut_msg96",
            "tut_msg97",
            "tut_msg98",
            "tut_msg99",
            "tutorial_select_basic",
            "tutorial_select_full",
            "tutorial_select_intermediate",
            "tutorial_select_introduction",
            "tutorial_select_title",
            "ui_challenge_mode",
            "ui_classic",
            "ui_common_cancel",
            "ui_common_error",
            "ui_common_no",
            "ui_common_ok",
            "ui_common_play",
            "ui_common_quit",
            "ui_common_success",
            "ui_common_yes",
            "ui_congratulations",
            "ui_feed_cats",
            "ui_finish",
            "ui_finished",
            "ui_food_left_message",
            "ui_food_left_title",
            "ui_logout_confirm_message",
            "ui_logout_confirm_title",
            "ui_place_token",
            "ui_quicktutorial",
            "ui_quit_game",
            "ui_quit_game_confirm",
            "ui_ranked",
            "ui_signin",
            "ui_signin_failed",
            "ui_signin_message",
            "ui_signin_success",
            "ui_tutorial"
        };
    }
}
