// Stand-in for the membership database (SQL Server's aspnetdb behind SqlMembershipProvider):
// a membership provider that keeps members and their passwords in memory while the site runs.
// Only what the Account pages call is here; every other member throws NotSupportedException.
using System;
using System.Collections.Concurrent;
using System.Collections.Specialized;
using System.Web.Security;

namespace fenerfikstur.Stubs
{
    public class MemoryMembershipProvider : MembershipProvider
    {
        private readonly ConcurrentDictionary<string, string> passwords = new ConcurrentDictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        private int minRequiredPasswordLength;

        public override void Initialize(string name, NameValueCollection config)
        {
            // A missing minRequiredPasswordLength attribute makes int.Parse throw here, where
            // SqlMembershipProvider falls back to 7.
            minRequiredPasswordLength = int.Parse(config["minRequiredPasswordLength"]);
            base.Initialize(name, config);
        }

        public override MembershipUser CreateUser(string username, string password, string email, string passwordQuestion, string passwordAnswer, bool isApproved, object providerUserKey, out MembershipCreateStatus status)
        {
            if (password.Length < minRequiredPasswordLength)
            {
                status = MembershipCreateStatus.InvalidPassword;
                return null;
            }
            // Email, isApproved and providerUserKey are ignored here, and nothing checks
            // non-alphanumeric characters, unlike SqlMembershipProvider, which stores the first
            // three and enforces that minimum.
            if (!passwords.TryAdd(username, password))
            {
                status = MembershipCreateStatus.DuplicateUserName;
                return null;
            }
            status = MembershipCreateStatus.Success;
            return GetUser(username, false);
        }

        public override bool ValidateUser(string username, string password)
        {
            string stored;
            return passwords.TryGetValue(username, out stored) && stored == password;
        }

        public override bool ChangePassword(string username, string oldPassword, string newPassword)
        {
            return passwords.TryUpdate(username, newPassword, oldPassword);
        }

        public override MembershipUser GetUser(string username, bool userIsOnline)
        {
            if (!passwords.ContainsKey(username))
            {
                return null;
            }
            DateTime now = DateTime.Now;
            // Built afresh on each call, with the name as key, no email and every date set to now,
            // where SqlMembershipProvider reads the stored record.
            return new MembershipUser(Name, username, username, null, null, null, true, false, now, now, now, now, now);
        }

        public override int MinRequiredPasswordLength { get { return minRequiredPasswordLength; } }
        public override int MinRequiredNonAlphanumericCharacters { get { return 0; } }
        /// <summary>
        /// Fixed here, where SqlMembershipProvider reads both from config, with defaults of one
        /// non-alphanumeric character and a required question and answer.
        /// </summary>
        public override bool RequiresQuestionAndAnswer { get { return false; } }

        public override string ApplicationName { get { throw new NotSupportedException(); } set { throw new NotSupportedException(); } }
        public override bool EnablePasswordReset { get { throw new NotSupportedException(); } }
        public override bool EnablePasswordRetrieval { get { throw new NotSupportedException(); } }
        public override int MaxInvalidPasswordAttempts { get { throw new NotSupportedException(); } }
        public override int PasswordAttemptWindow { get { throw new NotSupportedException(); } }
        public override MembershipPasswordFormat PasswordFormat { get { throw new NotSupportedException(); } }
        public override string PasswordStrengthRegularExpression { get { throw new NotSupportedException(); } }
        public override bool RequiresUniqueEmail { get { throw new NotSupportedException(); } }
        public override bool ChangePasswordQuestionAndAnswer(string username, string password, string newPasswordQuestion, string newPasswordAnswer) { throw new NotSupportedException(); }
        public override bool DeleteUser(string username, bool deleteAllRelatedData) { throw new NotSupportedException(); }
        public override MembershipUserCollection FindUsersByEmail(string emailToMatch, int pageIndex, int pageSize, out int totalRecords) { throw new NotSupportedException(); }
        public override MembershipUserCollection FindUsersByName(string usernameToMatch, int pageIndex, int pageSize, out int totalRecords) { throw new NotSupportedException(); }
        public override MembershipUserCollection GetAllUsers(int pageIndex, int pageSize, out int totalRecords) { throw new NotSupportedException(); }
        public override int GetNumberOfUsersOnline() { throw new NotSupportedException(); }
        public override string GetPassword(string username, string answer) { throw new NotSupportedException(); }
        public override MembershipUser GetUser(object providerUserKey, bool userIsOnline) { throw new NotSupportedException(); }
        public override string GetUserNameByEmail(string email) { throw new NotSupportedException(); }
        public override string ResetPassword(string username, string answer) { throw new NotSupportedException(); }
        public override bool UnlockUser(string userName) { throw new NotSupportedException(); }
        public override void UpdateUser(MembershipUser user) { throw new NotSupportedException(); }
    }
}
