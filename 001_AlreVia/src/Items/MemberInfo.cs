/*
 * Builds a member record from a five-element string array, checking it piece by piece and
 * recording any problem in Status instead of throwing.
 */
using System;
using System.Globalization;
using AlreVia.Http;

namespace AlreVia.Items
{
    public class MemberInfo
    {
        public string MakeRandomCode { get; set; }

        public string UserId { get; set; }

        public string NickName { get; set; }

        public int Avatar { get; set; }

        public DateTime LimitTime { get; set; }

        public bool Status { get; set; } = true;

        public MemberInfo(string[] decryptCodes)
        {
            // A null array throws on Length. Any count other than five marks the record invalid
            // and returns at once, leaving every field except Status at its default.
            if (decryptCodes.Length != 5)
            {
                this.Status = false;
                return;
            }

            this.MakeRandomCode = decryptCodes[0];
            this.UserId = decryptCodes[1];
            this.NickName = decryptCodes[2];


            int iVal;
            // A non-numeric value sets Status false, but the constructor carries on, so the time
            // field is still parsed.
            if (int.TryParse(decryptCodes[3], out iVal) == true)
            {
                this.Avatar = iVal;
            }
            else
            {
                this.Status = false;
            }

            DateTime dateTime;
            // Only the first 14 characters are parsed as yyyyMMddHHmmss, so trailing characters
            // are ignored; null or shorter input fails the check. A null provider means the
            // current culture is used.
            if (decryptCodes[4] != null && decryptCodes[4].Length >= 14
                && DateTime.TryParseExact(decryptCodes[4].Substring(0,14), "yyyyMMddHHmmss", null, DateTimeStyles.None, out dateTime))
            {
                this.LimitTime = dateTime;
            }
            else
            {
                this.Status = false;
            }

        }

        public string AvatarSource
        {
            get
            {
                // Builds the same address pattern as MemberCall.AvatarSource.
                return WebRequest.GetUrl(string.Format("files/fenrinia/avatar_{0}.png", this.Avatar), false);
            }
        }
    }
}
