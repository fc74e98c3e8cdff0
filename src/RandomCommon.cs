/*
 * Random strings built from a pool of pieces, and a weighted random pick of items. GetRandomList
 * gives each item a score of its weight plus one plus a uniform random number below the sum of all
 * (weight + 1), sorts the scores from high to low, and keeps the first count items. The seed comes
 * from cryptographic random bytes.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Security.Cryptography;

namespace BraraVik
{
    public class RandomCommon
    {
        public static string CreateRandom(string[] source, int randomLength)
        {
            string[] tarArray = new string[source.Length];
            Random rd1 = new Random();
            for (int i = 0; i < tarArray.Length; i++)
            {
                int rand = rd1.Next(source.Length);
                tarArray[i] = source[rand];
            }
            string resultStr = string.Empty;
            Random rd2 = new Random();
            for (int j = 0; j < randomLength; j++)
            {
                // tarArray.Length equals source.Length, so each piece is picked uniformly from
                // source. For example, source {"a","b"} with length 3 can give "aba".
                resultStr = resultStr + source[rd2.Next(0, tarArray.Length)];
            }
            return resultStr;
        }
        public static List<T> GetRandomList<T>(List<T> list, int count) where T : RandomObject
        {
            // The same list instance comes back unchanged when it is null, when count is not
            // smaller than its size, or when count is zero or negative.
            if (list == null || !(list.Count > count) || !(count > 0))
            {
                return list;
            }

            int weightSum = 0;
            for (int i = 0; i < list.Count; i++)
                weightSum += list[i].Weight + 1;
            Random ran = new Random(GetRandomSeed());
            //抽签
            List<KeyValuePair<int, int>> lottery = new List<KeyValuePair<int, int>>();
            for (int i = 0; i < list.Count; i++)
            {
                // Example: weights 0 and 9 give weightSum 1 + 10 = 11, and scores 1 + r1 and 10 +
                // r2 with r in 0..10. The heavier item usually ranks first but can still lose.
                int nb = list[i].Weight + 1 + ran.Next(0, weightSum);
                lottery.Add(new KeyValuePair<int, int>(i, nb));
            }
            lottery.Sort((kvp1, kvp2) =>
            {
                // Sorts from highest score to lowest; List.Sort is not stable, so the order among
                // equal scores is not fixed.
                return kvp2.Value - kvp1.Value;
            });
            List<T> retList = new List<T>();
            for (int i = 0; i < count; i++)
            {
                T obj = list[lottery[i].Key];
                retList.Add(obj);
            }
            return retList;
        }

        public class RandomObject 
        {
            /// <summary>
            /// 权重值，长度0-1000
            /// </summary>
            public int Weight
            {
                get;
                set;
            }
        }

        private static int GetRandomSeed()
        {
            byte[] bytes = new byte[4];
            // Four bytes from the cryptographic generator form the seed; a negative seed is valid
            // for Random.
            using (RNGCryptoServiceProvider rng = new RNGCryptoServiceProvider())
                rng.GetBytes(bytes);
            return BitConverter.ToInt32(bytes, 0);
        }
    }
}
