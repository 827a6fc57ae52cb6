/*
 * Keeps the user's questionnaire answers and profile (sex, birth year, prefecture code, nickname,
 * avatar, member list) in device preferences through ISharedPreference, and mirrors them in
 * read-only properties. The constructor loads every value once. Each Update or Change method
 * writes the preference first and then the property, so the two stay in step. SendQuestionnaire
 * and ChangeProfile post a serialized UserProfile to "register/profile" and change local state
 * only when WebRequest.CheckResponse accepts the reply. CloneProfiles copies the current values
 * into a UserProfile that a caller can edit and pass back to ChangeProfile.
 */
using System;
using System.Text;
using System.Threading.Tasks;
using AlreVia.Http;
using AlreVia.Items;
using AlreVia.Service;
using Newtonsoft.Json;
using Xamarin.Forms;

namespace AlreVia.Config
{
    /// <summary>
    /// ユーザープロフィール登録・配信
    /// User profile Registration, distribution
    /// </summary>
    public class Profiles
    {
        /// <summary>
        /// Resolved through the Xamarin.Forms DependencyService when each instance is created, so a
        /// platform implementation must be registered before any Profiles is constructed.
        /// </summary>
        private ISharedPreference SharedPreference = DependencyService.Get<ISharedPreference>();

        // 性別
        public int SEX { get; private set; }
        // 生まれ年
        public int BIRTH { get; private set; }
        // 都道府県
        public int PREF_CODE { get; private set; }
        //アンケート送信済み
        public bool IS_SEND_QUESTIONNAIRE { get; private set; }
        // ニックネーム
        public string NICK_NAME { get; private set; }
        // アイコン画像
        public int AVATAR { get; private set; }
        // 登録メンバー
        public string[] MEMBERS { get; private set; }

        public Profiles()
        {
            SEX = SharedPreference.GetInt("SEX");
            PREF_CODE = SharedPreference.GetInt("PREF_CODE");
            BIRTH = SharedPreference.GetInt("BIRTH");
            IS_SEND_QUESTIONNAIRE = SharedPreference.GetBool("IS_SEND_QUESTIONNAIRE");

            // An empty or missing stored nickname is shown as "名無し"; the stored preference itself
            // stays as it is.
            NICK_NAME = string.IsNullOrEmpty(SharedPreference.GetString("NICK_NAME")) ? "名無し" : SharedPreference.GetString("NICK_NAME");
            AVATAR = SharedPreference.GetInt("AVATAR");
            // Members are stored as one comma-joined string and split here. A missing (null)
            // string gives an empty array, but an empty stored string splits into one empty
            // element.
            MEMBERS = SharedPreference.GetString("MEMBERS")?.Split(',') ?? new string[] { };
        }

        /// <summary>
        /// アンケート修正時に使用
        /// </summary>
        /// <param name="pref">Pref code.</param>
        /// <param name="sex">Sex.</param>
        /// <param name="birth">Birth.</param>
        public void UpdateQuestionnaire(int pref, int sex, int birth)
        {
            // IS_SEND_QUESTIONNAIRE is left unchanged here, and SendQuestionnaire returns early
            // while that flag is true.
            SharedPreference.SetInt("PREF_CODE", pref);
            PREF_CODE = pref;

            SharedPreference.SetInt("SEX", sex);
            SEX = sex;

            SharedPreference.SetInt("BIRTH", birth);
            BIRTH = birth;
        }

        /// <summary>
        /// アンケート情報送信
        /// </summary>
        /// <returns><c>true</c>, if questionnaire was sended, <c>false</c> otherwise.</returns>
        /// <param name="userId">登録直後でまだ保存していないユーザーID（省略時は保存済みのID）</param>
        public async Task<bool> SendQuestionnaire(string userId = null)
        {
            userId = userId ?? UserSettings.USER_ID;
            // Once the flag is set, the method returns true without contacting the server.
            if (IS_SEND_QUESTIONNAIRE)
            {
                return true;
            }
            // With no user ID, nothing is sent and the flag stays false, yet the method still
            // returns true, so a later call evaluates everything again.
            if (!string.IsNullOrEmpty(userId))
            {
                if (QuestionnaireBalidate())
                {
                    var param = JsonConvert.SerializeObject(new UserProfile()
                    {
                        UserId = userId,
                        Residence = PREF_CODE,
                        Born = BIRTH,
                        Sex = SEX
                    });
                    var body = await WebRequest.PostAsync(WebRequest.GetUrl("register/profile", false), param);
                    // The flag is saved only after the server accepts the post. A rejected
                    // response returns false and leaves the flag false, so the send can be
                    // retried.
                    if (WebRequest.CheckResponse(body))
                    {
                        SharedPreference.SetBool("IS_SEND_QUESTIONNAIRE", true);
                        IS_SEND_QUESTIONNAIRE = true;
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    // 性別・生年・居住地が未設定の場合はアンケートを送信済としてフラグを保存
                    SharedPreference.SetBool("IS_SEND_QUESTIONNAIRE", true);
                    IS_SEND_QUESTIONNAIRE = true;

                }
            }
            return true;
        }

        /// <summary>
        /// アンケートバリデート
        /// </summary>
        /// <returns><c>true</c>, if balidate was questionnaire, <c>false</c> otherwise.</returns>
        private bool QuestionnaireBalidate()
        {
            // Returns true if any one of birth year, prefecture code or sex is positive. For
            // example, BIRTH 1980 with PREF_CODE 0 and SEX 0 gives true. All three at 0 or below
            // gives false, and SendQuestionnaire then marks the questionnaire as sent without
            // posting.
            var flag = false;
            if (BIRTH > 0)
            {
                flag = true;
            }
            if (PREF_CODE > 0)
            {
                flag = true;
            }
            if (SEX >= 1)
            {
                flag = true;
            }
            return flag;
        }

        /// <summary>
        /// ユーザープロファイル変更
        /// </summary>
        /// <returns>The profile.</returns>
        /// <param name="userProfile">User profile.</param>
        public async Task<bool> ChangeProfile(UserProfile userProfile)
        {
            // The whole UserProfile is posted, including nickname, avatar and members, to the same
            // endpoint that the questionnaire uses.
            var param = JsonConvert.SerializeObject(userProfile);
            var body = await WebRequest.PostAsync(WebRequest.GetUrl("register/profile", false), param);
            if (WebRequest.CheckResponse(body))
            {
                // Local values change only after the server accepts the post. Members must not be
                // null here, because ChangeMembers passes it to string.Join.
                ChangeNickName(userProfile.NickName);
                ChangeAvatar(userProfile.Avatar);
                ChangeMembers(userProfile.Members);
                // The profile-edit flag goes from 0 to 1 on the first successful save and is left
                // alone after that.
                if (UserSettings.FIRST_FLAG_PROFILE_EDIT == 0)
                {
                    UserSettings.ChangeFirstFlagProfileEdit(1);
                }

                // Raised after the local values are stored, so handlers read the new profile.
                App.OnChangeProfile();
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// ニックネーム変更
        /// </summary>
        /// <param name="name">Name.</param>
        public void ChangeNickName(string name)
        {
            SharedPreference.SetString("NICK_NAME", name);
            NICK_NAME = name;
        }

        /// <summary>
        /// アイコン画像変更
        /// </summary>
        /// <param name="avatar">Avatar.</param>
        public void ChangeAvatar(int avatar)
        {
            SharedPreference.SetInt("AVATAR", avatar);
            AVATAR = avatar;
        }

        /// <summary>
        /// 登録メンバー変更
        /// </summary>
        /// <param name="members">Members.</param>
        public void ChangeMembers(string[] members)
        {
            // Joined with commas for storage; the constructor splits on the same separator.
            SharedPreference.SetString("MEMBERS", string.Join(",", members));
            MEMBERS = members;
        }

        /// <summary>
        /// プロフィール設定値をUserProfile型にして返す
        /// </summary>
        /// <returns>The profiles.</returns>
        public UserProfile CloneProfiles()
        {
            return new UserProfile() { 
                UserId = UserSettings.USER_ID,
                Sex = SEX,
                Born = BIRTH,
                Residence = PREF_CODE,
                NickName = NICK_NAME,
                Avatar = AVATAR,
                Members = MEMBERS
            };
        }
    }

    /// <summary>
    /// Holds the four questionnaire fields, which Newtonsoft.Json writes as user_id, residence,
    /// born and sex.
    /// </summary>
    public class QuestionItem
    {
        /// <summary>
        /// ユーザID
        /// </summary>
        [JsonProperty("user_id")]
        public string UserId { get; set; }
        /// <summary>
        /// 居住地
        /// </summary>
        [JsonProperty("residence")]
        public int Residence { get; set; }
        /// <summary>
        /// 生まれ年
        /// </summary>
        [JsonProperty("born")]
        public int Born { get; set; }
        /// <summary>
        /// 性別
        /// </summary>
        [JsonProperty("sex")]
        public int Sex { get; set; }
    }
}
