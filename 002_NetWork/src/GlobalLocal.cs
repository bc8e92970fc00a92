using System;
using System.Text;
using System.IO;
using System.Security.Cryptography;

public class GlobalLocal
{
    public enum ESERVICE_TYPE
    {
        SERVICE_HELP,					// 고객센터
        SERVICE_PAYMENT,		// 결제문의
        SERVICE_PAYMENT_CANCEL,       // 결제취소
    }

    public static ELOCAL Loacle;
    public static EPAYMENT_STORE StoreType = EPAYMENT_STORE.EPAYMENT_STORE_GOOGLE;
    private static ELANGUAGE_TYPE m_SelectLanguage;

    public static ELOGO_TYPE LogoType
    {
        get
        {
            if (StoreType == EPAYMENT_STORE.EPAYMENT_STORE_GOOGLE)
                return ELOGO_TYPE.GoogleLogo;
            else
                return ELOGO_TYPE.CompanyOnly;
        }
    }

    public static bool InitPlugins
    {
        get
        {
            switch (Loacle)
            {
                case ELOCAL.Korea_Test:
                case ELOCAL.Korea_ENP:
                case ELOCAL.Korea_ENP_ios_Test:
                case ELOCAL.Korea_ENP_ios:
                    return true;

                case ELOCAL.SouthEastAsia_Test:
                case ELOCAL.SouthEastAsia:
                case ELOCAL.SouthEastAsia_ios_Test:
                case ELOCAL.SouthEastAsia_ios:
                    return true;
            }

            return false;
        }
    }

    public static string ISOLanguageCode
    {
        get
        {
            switch (SelectLanguage)
            {
                case ELANGUAGE_TYPE.def: return "en-us";
                case ELANGUAGE_TYPE.kor: return "en-us";
                case ELANGUAGE_TYPE.eng: return "en-us";
                case ELANGUAGE_TYPE.deu: return "de-de";
                case ELANGUAGE_TYPE.fra: return "fr-fr";
                case ELANGUAGE_TYPE.jpn: return "ja-jp";
                case ELANGUAGE_TYPE.chn: return "zh-cn";
                case ELANGUAGE_TYPE.idn: return "id-id";
                case ELANGUAGE_TYPE.tha: return "th-th";
                case ELANGUAGE_TYPE.vnm: return "vi-vn";
                case ELANGUAGE_TYPE.twn: return "zh-tw";
                default: return "en-us";
            }
        }
    }

    public static bool UseSelectLanguage
    {
        get
        {
            switch (Loacle)
            {
                case ELOCAL.Korea_Test:
                case ELOCAL.Korea_ENP:
                case ELOCAL.Korea_ENP_ios_Test:
                case ELOCAL.Korea_ENP_ios:
                    return false;

                case ELOCAL.SouthEastAsia_Test:
                case ELOCAL.SouthEastAsia:
                case ELOCAL.SouthEastAsia_ios_Test:
                case ELOCAL.SouthEastAsia_ios:
                    return true;
            }

            return false;
        }
    }

    public static ELANGUAGE_TYPE DefaultLanguage
    {
        get
        {
            return GetLoaclLanguage(Loacle);
        }
    }    
    public static ELANGUAGE_TYPE GetLoaclLanguage(ELOCAL Loacl)
    {
        switch (Loacl)
        {
            case ELOCAL.Korea_Test: return ELANGUAGE_TYPE.kor;
            case ELOCAL.Korea_ENP: return ELANGUAGE_TYPE.kor;
            case ELOCAL.Korea_ENP_ios_Test: return ELANGUAGE_TYPE.kor;
            case ELOCAL.Korea_ENP_ios: return ELANGUAGE_TYPE.kor;

            case ELOCAL.SouthEastAsia_Test: return ELANGUAGE_TYPE.eng;
            case ELOCAL.SouthEastAsia: return ELANGUAGE_TYPE.eng;
            case ELOCAL.SouthEastAsia_ios_Test: return ELANGUAGE_TYPE.eng;
            case ELOCAL.SouthEastAsia_ios: return ELANGUAGE_TYPE.eng;

            case ELOCAL.Oversea_Test: return ELANGUAGE_TYPE.kor;
            case ELOCAL.Oversea: return ELANGUAGE_TYPE.kor;
        }

        return ELANGUAGE_TYPE.kor;
    }

    public static ELANGUAGE_TYPE SelectLanguage
    {
        get
        {
            if(UseSelectLanguage==false)
                return DefaultLanguage;

            return m_SelectLanguage;
        }
    }
    public static bool IsNotSelect = true;

    public static ELANGUAGE_TYPE[] GetLanguageList()
    {
        switch (Loacle)
        {
            case ELOCAL.Korea_Test:
            case ELOCAL.Korea_ENP:
            case ELOCAL.Korea_ENP_ios_Test:
            case ELOCAL.Korea_ENP_ios:
                {
                    ELANGUAGE_TYPE[] ret = { ELANGUAGE_TYPE.kor };
                    return ret;
                }
                
            case ELOCAL.SouthEastAsia_Test:
            case ELOCAL.SouthEastAsia:
            case ELOCAL.SouthEastAsia_ios_Test:
            case ELOCAL.SouthEastAsia_ios:
                {
                    ELANGUAGE_TYPE[] ret = { ELANGUAGE_TYPE.eng,
                                             ELANGUAGE_TYPE.tha,
                                             ELANGUAGE_TYPE.vnm,
                                             ELANGUAGE_TYPE.idn,
                                             ELANGUAGE_TYPE.chn,
                                             ELANGUAGE_TYPE.kor,
                    };
                    return ret;
                }    
        }

        UnityEngine.Debug.Log(string.Format("out of range..."));
        {
            ELANGUAGE_TYPE[] ret = { ELANGUAGE_TYPE.kor };
            return ret;
        }        
    }

    public static void SetSelectLanguage(int Option)
    {
        if (UseSelectLanguage == false)
        {
            m_SelectLanguage = DefaultLanguage;
            return;
        }

        if (Option <= 0)
        {
            IsNotSelect = true;
            m_SelectLanguage = DefaultLanguage;
            return;
        }

        bool isContain = false;
        ELANGUAGE_TYPE[] languageList = GlobalLocal.GetLanguageList();
        if (languageList != null)
        {            
            for (int i = 0; i < languageList.Length; i++)
            {
                if((int)languageList[i] == Option)
                {
                    isContain = true;
                    break;
                }
            }
        }

        if(isContain)
        {
            IsNotSelect = false;
            m_SelectLanguage = (ELANGUAGE_TYPE)Option;
        }
        else
        {
            IsNotSelect = true;
            m_SelectLanguage = DefaultLanguage;
        }
    }

    public static string ParseLanguageString(string str, ELANGUAGE_TYPE Type)
    {
        char[] delimiterChars = { '/' };

        string[] targetString = str.Split(delimiterChars);
        if(targetString == null)
            return str;
        
        string retString = str;
        string find = string.Format("{0}-",Type.ToString());
        string defFind = string.Format("{0}-", ELANGUAGE_TYPE.def);
        for(int i=0; i< targetString.Length; i++)
        {
            if(targetString[i].IndexOf(defFind) >= 0)
            {
                retString = targetString[i].Replace(defFind, string.Empty);
            }
            
            if(targetString[i].IndexOf(find) >=0)
                return targetString[i].Replace(find, string.Empty);
        }
        
        return retString;
    }

    public static bool UseSelectCountry
    {
        get
        {
            switch (Loacle)
            {
                case ELOCAL.Korea_Test:
                case ELOCAL.Korea_ENP:
                case ELOCAL.Korea_ENP_ios_Test:
                case ELOCAL.Korea_ENP_ios:
                    return false;

                case ELOCAL.SouthEastAsia_Test:
                case ELOCAL.SouthEastAsia:
                case ELOCAL.SouthEastAsia_ios_Test:
                case ELOCAL.SouthEastAsia_ios:
                    return true;
            }

            return false;
        }
    }

    public static uint CashAtlasID
    {
        get
        {
            switch (Loacle)
            {
                case ELOCAL.Korea_Test: return 282;
                case ELOCAL.Korea_ENP: return 282;
            }
            return 281;
        }
    }

    public static float GetPrice(float Price, float PriceRate)
    {
        switch (Loacle)
        {
            case ELOCAL.Korea_Test: return Price;
            case ELOCAL.Korea_ENP: return Price;
        }

        float ProductPrice = Price;
        if (PriceRate != 0)
            ProductPrice = (float)Math.Round(Price * (PriceRate * 0.001f), 3);
        return ProductPrice;
    }

    public static string GetPriceText(float Price, float PriceRate, bool bCurrencySymbol=false)
    {
        if(bCurrencySymbol == false)
        {
            switch (Loacle)
            {
                case ELOCAL.Korea_Test: return string.Format("{0:N0}", GetPrice(Price, PriceRate));
                case ELOCAL.Korea_ENP: return string.Format("{0:N0}", GetPrice(Price, PriceRate));
            }

            return string.Format("{0:F2}", GetPrice(Price, PriceRate));
        }
        else
        {
            switch (Loacle)
            {
                case ELOCAL.Korea_Test:
                case ELOCAL.Korea_ENP:
                case ELOCAL.Korea_ENP_ios_Test:
                case ELOCAL.Korea_ENP_ios:
                    return string.Format("KRW {0:N0}", GetPrice(Price, PriceRate));
            }

            return string.Format("USD {0:F2}", GetPrice(Price, PriceRate));
        }
    }

    public static int LoginTitleIdx
    {
        get
        {
            switch (Loacle)
            {
                case ELOCAL.Korea_Test: return 0;
                case ELOCAL.Korea_ENP: return 0;
                case ELOCAL.Korea_ENP_ios_Test: return 0;
                case ELOCAL.Korea_ENP_ios: return 0;

                case ELOCAL.SouthEastAsia_Test: return 1;
                case ELOCAL.SouthEastAsia: return 1;
                case ELOCAL.SouthEastAsia_ios_Test: return 1;
                case ELOCAL.SouthEastAsia_ios: return 1;

                case ELOCAL.Oversea_Test: return 0;
                case ELOCAL.Oversea: return 0;
            }

            return 0;
        }
    }

    public static uint LoginTitleAtlasId
    {
        get
        {
            switch (Loacle)
            {
                case ELOCAL.Korea_Test: return 1;
                case ELOCAL.Korea_ENP: return 1;
                case ELOCAL.Korea_ENP_ios_Test: return 1;
                case ELOCAL.Korea_ENP_ios: return 1;

                case ELOCAL.SouthEastAsia_Test: return 2;
                case ELOCAL.SouthEastAsia: return 2;
                case ELOCAL.SouthEastAsia_ios_Test: return 2;
                case ELOCAL.SouthEastAsia_ios: return 2;

                case ELOCAL.Oversea_Test: return 1;
                case ELOCAL.Oversea: return 1;
            }

            return 1;
        }
    }

    public static string DumpUrl
    {
        get
        {
            switch (Loacle)
            {
                case ELOCAL.SouthEastAsia_Test: return "http://cs-sea.game.example/event/cs/senddump.asp";       // 동남아
                case ELOCAL.SouthEastAsia: return "http://cs-sea.game.example/event/cs/senddump.asp";       // 동남아
                case ELOCAL.SouthEastAsia_ios_Test: return "http://cs-sea.game.example/event/cs/senddump.asp";       // 동남아
                case ELOCAL.SouthEastAsia_ios: return "http://cs-sea.game.example/event/cs/senddump.asp";       // 동남아

                default: return "http://cs.game.example/event/cs/senddump.asp";
            }
        }
    }

    public static bool OptionFacebookBtn
    {
        get
        {
            switch (Loacle)
            {
                case ELOCAL.Korea_Test: return false;
                case ELOCAL.Korea_ENP: return false;
                case ELOCAL.Korea_ENP_ios_Test: return false;
                case ELOCAL.Korea_ENP_ios: return false;

                case ELOCAL.SouthEastAsia_Test: return true;
                case ELOCAL.SouthEastAsia: return true;
                case ELOCAL.SouthEastAsia_ios_Test: return true;
                case ELOCAL.SouthEastAsia_ios: return true;

                case ELOCAL.Oversea_Test: return false;
                case ELOCAL.Oversea: return false;
            }

            return false;
        }
    }

    public static bool OptionCafeBtn
    {
        get
        {
            switch (Loacle)
            {
                case ELOCAL.Korea_Test: return true;
                case ELOCAL.Korea_ENP: return true;
                case ELOCAL.Korea_ENP_ios_Test: return true;
                case ELOCAL.Korea_ENP_ios: return true;

                case ELOCAL.SouthEastAsia_Test: return false;
                case ELOCAL.SouthEastAsia: return false;
                case ELOCAL.SouthEastAsia_ios_Test: return false;
                case ELOCAL.SouthEastAsia_ios: return false;
            }

            return true;
        }
    }

    public static bool IsOpenFirstTOSWin
    {
        get
        {
            return true;
        }
    }

    public static bool IsFirstChannelNum
    {
        get
        {
            return true;
        }
    }

    public static bool IsEnhancedBuyStoneCashShop
    {
        get
        {
            return false; // 10~500개 까지의 사용자입력으로 캐쉬구매기능 추가됨
        }
    }

    public static bool IsCashShopEventWinOpen
    {
        get
        {
            return true; // 타임이벤트의 마지막에 상점창뛰움
        }
    }
    public static bool IsVipAutoMove
    {
        get
        {
            return true;
        }
    }

    public static bool UsePaymentLog
    {
        get
        {
            switch (Loacle)
            {
                case ELOCAL.Korea_Test: return true;
                case ELOCAL.Korea_ENP: return true;
                case ELOCAL.Korea_ENP_ios_Test: return false;
                case ELOCAL.Korea_ENP_ios: return false;

                case ELOCAL.SouthEastAsia_Test: return false;
                case ELOCAL.SouthEastAsia: return false;
                case ELOCAL.SouthEastAsia_ios_Test: return false;
                case ELOCAL.SouthEastAsia_ios: return false;

                case ELOCAL.Oversea_Test: return true;
                case ELOCAL.Oversea: return true;
            }

            return true;
        }
    }

    public static bool UsePaymentLogWithdraw
    {
        get
        {
            switch (Loacle)
            {
                case ELOCAL.Korea_Test: return true;
                case ELOCAL.Korea_ENP: return true;
                case ELOCAL.Korea_ENP_ios_Test: return false;
                case ELOCAL.Korea_ENP_ios: return false;

                case ELOCAL.SouthEastAsia_Test: return true;
                case ELOCAL.SouthEastAsia: return true;
                case ELOCAL.SouthEastAsia_ios_Test: return true;
                case ELOCAL.SouthEastAsia_ios: return true;

                case ELOCAL.Oversea_Test: return true;
                case ELOCAL.Oversea: return true;
            }

            return true;
        }
    }

    public static bool UseRestore
    {
        get
        {
            switch (Loacle)
            {
                case ELOCAL.Korea_Test: return true;
                case ELOCAL.Korea_ENP: return true;
                case ELOCAL.Korea_ENP_ios_Test: return false;
                case ELOCAL.Korea_ENP_ios: return false;

                case ELOCAL.SouthEastAsia_Test: return true;
                case ELOCAL.SouthEastAsia: return true;
                case ELOCAL.SouthEastAsia_ios_Test: return true;
                case ELOCAL.SouthEastAsia_ios: return true;

                case ELOCAL.Oversea_Test: return true;
                case ELOCAL.Oversea: return true;
            }

            return true;
        }
    }

    public static bool UseIanPoint
    {
        get
        {
            switch (Loacle)
            {
                case ELOCAL.Korea_Test: return true;
                case ELOCAL.Korea_ENP: return true;
                case ELOCAL.Korea_ENP_ios_Test: return true;
                case ELOCAL.Korea_ENP_ios: return true;

                case ELOCAL.SouthEastAsia_Test: return true;
                case ELOCAL.SouthEastAsia: return true;
                case ELOCAL.SouthEastAsia_ios_Test: return true;
                case ELOCAL.SouthEastAsia_ios: return true;

                case ELOCAL.Oversea_Test: return false;
                case ELOCAL.Oversea: return false;
            }

            return false;
        }
    }

    public static ECASHSHOP_CATEGORY_TYPE PointCashshopCategory
    {
        get
        {
            return ECASHSHOP_CATEGORY_TYPE.ECASHSHOP_CATEGORY_TYPE_GOODS;
        }
    }

    public static bool TeltalioBtn
    {
        set;
        get;
    }

    public static string GetServiceUrl(ESERVICE_TYPE Type, string CharacterName, ulong CharacterIDX, string EMail = null)
    {
        StringBuilder ServiceUrl = new StringBuilder();
        switch (Loacle)
        {
            case ELOCAL.Korea_Test: ServiceUrl.Append("http://cs.game.example/event/cs/sendmail.asp"); break;
            case ELOCAL.Korea_ENP: ServiceUrl.Append("http://cs.game.example/event/cs/sendmail.asp"); break;
            case ELOCAL.Korea_ENP_ios_Test: ServiceUrl.Append("http://cs.game.example/event/cs/sendmail.asp"); break;
            case ELOCAL.Korea_ENP_ios: ServiceUrl.Append("http://cs.game.example/event/cs/sendmail.asp"); break;

            case ELOCAL.SouthEastAsia_Test:
            case ELOCAL.SouthEastAsia:
            case ELOCAL.SouthEastAsia_ios_Test:
            case ELOCAL.SouthEastAsia_ios:
                {
                    switch (m_SelectLanguage)
                    {
                        case ELANGUAGE_TYPE.chn:
                            ServiceUrl.Append("https://support.publisher.example/hc/zh-cn/requests/new");
                            break;

                        case ELANGUAGE_TYPE.idn:
                            ServiceUrl.Append("https://support.publisher.example/hc/id/requests/new");
                            break;

                        case ELANGUAGE_TYPE.tha:
                            ServiceUrl.Append("https://support.publisher.example/hc/th/requests/new");
                            break;

                        case ELANGUAGE_TYPE.vnm:
                            ServiceUrl.Append("https://support.publisher.example/hc/vi/requests/new");
                            break;
                        default:
                            ServiceUrl.Append("https://support.publisher.example/hc/en-us/requests/new");
                            break;
                    }                    
                    break;
                }
        }

        // token
        ServiceUrl.Append("?");
        ServiceUrl.Append("token=");
        ServiceUrl.Append(UnityEngine.WWW.EscapeURL("YOUR_SUPPORT_TOKEN"));

        // Subject
        // 문의 제목으로 표시되는 내용으로 100자 이내로 문자 전송 시 표시
        ServiceUrl.Append("&Subject=");
        switch (Type)
        {
            case ESERVICE_TYPE.SERVICE_HELP: ServiceUrl.Append(UnityEngine.WWW.EscapeURL(string.Format("{0}{1}", IGlobal.DataMgr.GetInterFaceText(14002u), CharacterName))); break;
            case ESERVICE_TYPE.SERVICE_PAYMENT: ServiceUrl.Append(UnityEngine.WWW.EscapeURL(string.Format("{0}{1}", IGlobal.DataMgr.GetInterFaceText(14003u), CharacterName))); break;
            case ESERVICE_TYPE.SERVICE_PAYMENT_CANCEL: ServiceUrl.Append(UnityEngine.WWW.EscapeURL(string.Format("{0}{1}", IGlobal.DataMgr.GetInterFaceText(14004u), CharacterName))); break;
        }

        // Type
        // 문의 종류(1~10), (1.고객문의, 2.결제문의, 3.결제취소)        
        ServiceUrl.Append("&Type=");
        switch (Type)
        {
            case ESERVICE_TYPE.SERVICE_HELP: ServiceUrl.Append(UnityEngine.WWW.EscapeURL("1")); break;
            case ESERVICE_TYPE.SERVICE_PAYMENT: ServiceUrl.Append(UnityEngine.WWW.EscapeURL("2")); break;
            case ESERVICE_TYPE.SERVICE_PAYMENT_CANCEL: ServiceUrl.Append(UnityEngine.WWW.EscapeURL("3")); break;
        }

        // Title
        // 별도 제목을 설정하는 경우 적용
        ServiceUrl.Append("&Title=");
        switch (Type)
        {
            case ESERVICE_TYPE.SERVICE_HELP: ServiceUrl.Append(UnityEngine.WWW.EscapeURL(string.Format("{0}{1}", IGlobal.DataMgr.GetInterFaceText(14002u), CharacterName))); break;
            case ESERVICE_TYPE.SERVICE_PAYMENT: ServiceUrl.Append(UnityEngine.WWW.EscapeURL(string.Format("{0}{1}", IGlobal.DataMgr.GetInterFaceText(14003u), CharacterName))); break;
            case ESERVICE_TYPE.SERVICE_PAYMENT_CANCEL: ServiceUrl.Append(UnityEngine.WWW.EscapeURL(string.Format("{0}{1}", IGlobal.DataMgr.GetInterFaceText(14004u), CharacterName))); break;
        }  

        // FromCharacter
        // 캐릭터 IDX
        ServiceUrl.Append("&FromCharacter=");
        ServiceUrl.Append(UnityEngine.WWW.EscapeURL(CharacterIDX.ToString()));

        if (!string.IsNullOrEmpty(EMail))
        {
            ServiceUrl.Append("&FromMail=");
            ServiceUrl.Append(UnityEngine.WWW.EscapeURL(EMail));
        }
        return ServiceUrl.ToString();
    }

    public static string GetBuildVer(EPAYMENT_STORE StoreType, ECONNECT_PATCH_SERVER_TYPE PatchType, float m_AppVersion, uint BuildNumber, bool bPass)
    {
        if (Ver != null)
            return Ver.ToString();

        Ver = new StringBuilder();
        Ver.Append("Ver");

        // 마켓구분
        switch (StoreType)
        {
            case EPAYMENT_STORE.EPAYMENT_STORE_GOOGLE: Ver.Append("_G"); break;
            case EPAYMENT_STORE.EPAYMENT_STORE_ONESTORE: Ver.Append("_O"); break;
            case EPAYMENT_STORE.EPAYMENT_STORE_APPLE: Ver.Append("_A"); break;
            case EPAYMENT_STORE.EPAYMENT_STORE_CULTURELAND: Ver.Append("_C"); break;
            default: UnityEngine.Debug.LogWarning("Out of Range"); break;
        }

        // 앱버전
        Ver.AppendFormat("_{0:0.00}", m_AppVersion);

        // PatchServer
        switch (PatchType)
        {
            case ECONNECT_PATCH_SERVER_TYPE.SouthEastAsia_Test: Ver.Append("_SAT"); break;      // SEA Android
            case ECONNECT_PATCH_SERVER_TYPE.SouthEastAsia: Ver.Append("_SAT"); break;           // SEA Android

            case ECONNECT_PATCH_SERVER_TYPE.SouthEastAsiaIPhone_Test: Ver.Append("_SIT"); break;    // SEA Ios
            case ECONNECT_PATCH_SERVER_TYPE.SouthEastAsiaIPhone1: Ver.Append("_SI1"); break;        // SEA Ios
            case ECONNECT_PATCH_SERVER_TYPE.SouthEastAsiaIPhone2: Ver.Append("_SI2"); break;        // SEA Ios
            default: UnityEngine.Debug.LogWarning("Out of Range"); break;
        }

        // 빌드번호
        Ver.AppendFormat("_{0}", BuildNumber);

        if(bPass)
            Ver.Append("_P");

        return Ver.ToString();
    }
    private static StringBuilder Ver;

    public static void S1(out int hashCode, out string szHash)
    {
        hashCode = 0;
        szHash = string.Empty;

        try
        {
#if UNITY_ANDROID
            UnityEngine.AndroidJavaClass actClass = new UnityEngine.AndroidJavaClass("com.unity3d.player.UnityPlayer"); 
            UnityEngine.AndroidJavaObject currentActivity = actClass.GetStatic<UnityEngine.AndroidJavaObject>("currentActivity"); 
            UnityEngine.AndroidJavaObject pkManager = currentActivity.Call<UnityEngine.AndroidJavaObject>("getPackageManager"); 
            string pkName = currentActivity.Call<string>("getPackageName"); 
            int GET_SIGNATURES = 64; 

            UnityEngine.AndroidJavaObject pkInfo = pkManager.Call<UnityEngine.AndroidJavaObject>("getPackageInfo", pkName, GET_SIGNATURES); 
            UnityEngine.AndroidJavaObject[] sigObj = pkInfo.Get<UnityEngine.AndroidJavaObject[]>("signatures");            
            if (sigObj.Length > 0)
            {
                using (MD5 md5 = MD5.Create())
                {
                    byte[] Hash = md5.ComputeHash(Encoding.Default.GetBytes(sigObj[0].Call<string>("toCharsString")));
                    StringBuilder sb = new StringBuilder();
                    for (int i = 0; i < Hash.Length; i++)
                    {
                        sb.Append(Hash[i].ToString("x2"));
                    }
                    szHash = sb.ToString();
                }
                hashCode = sigObj[0].Call<int>("hashCode");
            }
#endif
        }
        catch (Exception) { }
    }

    public static void S2(out string szHash)
    {
        szHash = string.Empty;

        StringBuilder sb = new StringBuilder();
        try
        {
            FileStream apk = new FileStream(UnityEngine.Application.dataPath, FileMode.Open, FileAccess.Read);
            SHA1CryptoServiceProvider sha1 = new SHA1CryptoServiceProvider();
            byte[] Hash = sha1.ComputeHash(apk);
            apk.Close();

            for (int i = 0; i < Hash.Length; i++)
            {
                sb.Append(Hash[i].ToString("x2"));
            }

            szHash = sb.ToString();
        }
        catch (Exception) { }
        
    }
}
