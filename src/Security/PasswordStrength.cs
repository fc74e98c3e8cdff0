/*
 * Scores a password from 0 to 100 and maps that score to a PasswordLevel. GetPasswordScore strips
 * whitespace and then, in a single pass, counts character classes, digits and symbols in middle
 * positions, repeated characters and runs of the same class. It adds separate penalties for
 * three-character alphabetic or numeric sequences, then clamps the result. GetPasswordLevel turns
 * the score into bands 20 points wide.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;

namespace BraraVik.Security
{
    public static class  PasswordStrength
    {
        /// <summary>
        /// 获取密码强度等级
        /// </summary>
        public static PasswordLevel GetPasswordLevel(string password)
        {
            // The bands run from 0 to 19 for Very_Weak up to 80 and above for Very_Strong; a score
            // of 45, for example, gives Good.
            int score = GetPasswordScore(password);
            if (score >= 0 && score < 20) return PasswordLevel.Very_Weak;
            else if (score >= 20 && score < 40) return PasswordLevel.Weak;
            else if (score >= 40 && score < 60) return PasswordLevel.Good;
            else if (score >= 60 && score < 80) return PasswordLevel.Strong;
            else if (score >= 80) return PasswordLevel.Very_Strong;
            else return PasswordLevel.None;
        }
        /// <summary>
        /// 根据字符串密码长度、应用的大小写字母、长度符号等条件，简单计算密码强度
        /// </summary>
        public static int GetPasswordScore(string password)
        {
            // Whitespace is removed before anything is counted, so "ab c" scores the same as
            // "abc", and an all-space password scores 0.
            password = new Regex(@"\s+").Replace(password, "");
            if (password.Length == 0) return 0;

            // The lowercase copy is used for the repeat and sequence checks, so 'A' and 'a' count
            // as the same character there.
            string passwordChk = password.ToLower();
            int score = 0;
            int passwdLength = password.Length;


            int upperCount = 0;
            int lowerCount = 0;
            int numberCount = 0;
            int symbolCount = 0;
            int midCharCount = 0; //开始结束不算数
            // Counts ordered pairs of positions that hold equal characters: "aab" gives 2, and
            // "aaaa" gives 12.
            int sameCharCount = 0;//相同字符数量
            int requirements = 0;
            // Each of these counts adjacent pairs within one class, so "ABC" gives 2.
            int consecutiveUpperCount= 0;//连续大写字母数量
            int consecutiveLowerCount= 0;//连续小写字母数量
            int consecutiveNumberCount= 0;//连续数字数量
            int sequenceAlpha= 0;//连续字母数量
            int sequenceNumber= 0;//连续数字数量
            // -1 means no character of that class has been seen yet, so the first one found is
            // never counted as consecutive.
            int lastUpperCharIdx= -1; //上个大写字母索引
            int lastLowerCharIdx= -1;//上小写字母索引
            int lastNumberCharIdx= -1;//上个数字字母索引

            for (int cntr = 0; cntr < passwdLength; cntr++)
            {
                // Only the three Char tests decide the class; any other character, including
                // whitespace-free CJK letters, falls through to the symbol branch.
                if (Char.IsUpper(password[cntr]))
                {
                    if (lastUpperCharIdx != -1)
                    {
                        if (lastUpperCharIdx + 1 == cntr) consecutiveUpperCount++;
                    }
                    lastUpperCharIdx = cntr;
                    upperCount++;

                }
                else if (Char.IsLower(password[cntr]))
                {
                    if (lastLowerCharIdx != -1)
                    {
                        if (lastLowerCharIdx + 1 == cntr) consecutiveLowerCount++;
                    }
                    lastLowerCharIdx = cntr;
                    lowerCount++;
                }
                else if (Char.IsNumber(password[cntr]))
                {
                    // A digit in the first or last position earns no middle bonus.
                    if (cntr > 0 && cntr < (passwdLength - 1))
                    {
                        midCharCount++;
                    }

                    if (lastNumberCharIdx != -1)
                    {
                        if (lastNumberCharIdx + 1 == cntr) consecutiveNumberCount++;
                    }
                    lastNumberCharIdx = cntr;
                    numberCount++;
                }
                else //符号
                {


                    if (cntr > 0 && cntr < (passwdLength - 1))
                    {
                        midCharCount++;
                    }
                    symbolCount++;
                }

                //统计相同字符
                for (int inner = 0; inner < passwdLength; inner++)
                {
                    // This nested scan is quadratic in the password length.
                    if ((cntr != inner) && passwordChk[cntr].Equals(passwordChk[inner]))
                    {
                        sameCharCount++;
                    }
                }
            }

            //检查连续字母
            string scharLwr = "abcdefghijklmnopqrstuvwxyz";
            // This digit string is 11 characters long, so it yields 9 windows, the last being
            // "890"; the alphabet yields 24 windows.
            string ccharInt = "01234567890";
            int sequenceLength = 3;
            for (int s = 0; s <= (scharLwr.Length - sequenceLength); s++)
            {
                string chkpasswd = scharLwr.Substring(s, sequenceLength);
                char[] chkpasswdZAArr = chkpasswd.ToCharArray();
                Array.Reverse(chkpasswdZAArr);

                // Each window counts at most once, however often it occurs, and it matches
                // forwards or reversed ("abc" or "cba").
                if ((passwordChk.IndexOf(chkpasswd) != -1) || (passwordChk.IndexOf(new string(chkpasswdZAArr)) != -1))
                {
                    sequenceAlpha++;                   
                }
            }

            for (int s = 0; s <= (ccharInt.Length - sequenceLength); s++)
            {
                string chkpasswd = ccharInt.Substring(s, sequenceLength);
                char[] chkpasswdZAArr = chkpasswd.ToCharArray();
                Array.Reverse(chkpasswdZAArr);

                if ((passwordChk.IndexOf(chkpasswd) != -1) || (passwordChk.IndexOf(new string(chkpasswdZAArr)) != -1))
                {
                    sequenceNumber++;
                }
            }
            //指数1:长度
            score += passwdLength * 4;
            //指数2:大写字母个数
            score += upperCount * 2;
            //指数3:小写字母个数
            score += lowerCount * 2;
            //指数4:数字个数
            score += numberCount * 4;
            //指数5:符号个数
            score += symbolCount * 6;
            //指数6:中间数字或符号
            score += midCharCount * 2;
            // requirements counts the character classes present, from 0 to 4; the bonus needs 8 or
            // more characters and at least 3 classes, so all 4 classes add 10.
            if (upperCount > 0) requirements++;
            if (lowerCount > 0) requirements++;
            if (numberCount > 0) requirements++;
            if (symbolCount > 0) requirements++;
            if (passwdLength >= 8 && requirements >= 3) score += (requirements + 1) * 2;

            // Letters-only and digits-only passwords each lose one point per character.
            if ((lowerCount > 0 || upperCount > 0) && symbolCount == 0 && numberCount == 0) score -= passwdLength;
            if (lowerCount == 0 && upperCount == 0 && symbolCount == 0 && numberCount > 0) score -= passwdLength;

            // The repeat penalty is quadratic: "aab" loses 2 points, while "aaaa" loses 132 and is
            // clamped to 0. Trace for "abc": 12 for length plus 6 for lowercase is 18, minus 3 for
            // letters only gives 15, minus 4 for two consecutive lowercase pairs gives 11, minus 3
            // for the "abc" sequence gives 8, which is Very_Weak.
            score -= (sameCharCount * (sameCharCount - 1));
            score -= (consecutiveUpperCount *2 );
            score -= (consecutiveLowerCount * 2);
            score -= (consecutiveNumberCount * 2);
            score -= (sequenceAlpha* 3);
            score -= (sequenceNumber* 3);


            // Clamping keeps the result within 0 to 100, so GetPasswordLevel always gets a score
            // inside its bands.
            if (score < 0) score = 0;
            if (score > 100) score = 100;
            return score;            
        }
    }

    /// <summary>
    /// The numeric values rise with strength, so levels can be compared as integers.
    /// </summary>
    public enum PasswordLevel
    {
        None = 0,
        Very_Weak = 1,
        Weak = 2,
        Good = 3,
        Strong = 4,
        Very_Strong = 5
    }

}
