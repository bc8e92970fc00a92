/*
 * Groups the size limits for packet fields in one class of constants. Because each value is const,
 * it is copied into calling code at compile time, so a change only takes effect in assemblies
 * rebuilt against it.
 */
using System.Security.Cryptography;

namespace PacketDef
{
    public class Def
    {
        public const int USER_UID_SIZE = 100;
        public const int USER_PWD_SIZE = 100;

        public const int ADDR_IP_LEN = 16;

        public const int USER_TOKEN_SIZE = 36;
        public const int USER_TOKEN_SIZEEX = 128;
        /// <summary>
        /// 32 equals the hex length of an MD5 digest, which is 16 bytes at two characters each, the
        /// form GlobalLocal.S1 produces.
        /// </summary>
        public const int USER_SIGNATUREHASH_SIZE = 32;

        /// <summary>
        /// 40 equals the hex length of a SHA-1 digest, which is 20 bytes at two characters each,
        /// the form GlobalLocal.S2 produces.
        /// </summary>
        public const int USER_APPHASH_SIZE = 40;

        public const int USER_NAME_SIZE = 32;
        public const int USER_EMAIL_SIZE = 50;
        public const int USER_REGID_SIZE = 512;

        public const int USER_KEY_SIZE = 32;

        // 서버정보 관련
        public const int SERVER_ADDR_SIZE = 128;
        public const int SERVER_NAME_SIZE = 50;

        public const int CHARACTER_NAME_SIZE = 32;
        public const int PET_NAME_SIZE = 32;

        public const int GUILD_NAME_SIZE_MIN = 2;
        public const int GUILD_NAME_SIZE_MAX = 16;

        public const int GUILD_NOTICE_SIZE = 100;
        public const int GUILD_RECRUIT_SIZE = 30;
        public const int GUILD_DATE_SIZE = 10;

        public const int CHAT_MSG_SIZE = 100;       // 대화내용 길이
        public const int CHAT_DATE_SIZE = 5;        // 날짜

        public const int GIFT_TITLE_SIZE = 50;
        public const int GIFT_CONTENTS_SIZE = 250;

        public const int CASHSHOPITEM_COMMENT_SIZE = 250;

        public const int ACHIEVEEVENT_COMMENT_SIZE = 250;

        public const int PAYMENT_PAYLOAD_LEN = 32;
        public const int PAYMENT_PRODUCTCODE_LEN = 64;
        public const int PAYMENT_PURCHASETOKEN_LEN = 6400;
        public const int PAYMENT_PURCHASECODE_LEN = 64;
        
        public const int COUPON_SERIAL_SIZE = 50;
    }
}
