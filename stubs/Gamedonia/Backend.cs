// Stand-in for the Gamedonia servers (not to be had): users, data collections and store products,
// in memory, seeded from Seed.json (an embedded resource). Plain objects throughout: a JSON object
// is a Dictionary<string, object>, an array a List<object>, a whole number an int (long if large).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.Json;

namespace Gamedonia
{
    internal static class Backend
    {
        internal static GDError sLastError;
        internal static bool sPaidForTests;
        internal static Random sRng;

        /// <summary>The seed's server numbers: gameVersion, energy, boosters, rewards, quests…</summary>
        internal static Dictionary<string, object> sRules;
        /// <summary>Users as {_id, email, password, profile}.</summary>
        internal static List<Dictionary<string, object>> sUsers;
        internal static Dictionary<string, List<Dictionary<string, object>>> sCollections;
        internal static Dictionary<string, object> sMe;
        internal static long sLastT;
        internal static int sLastId;

        static Backend()
        {
            Reset(new Random());
        }

        internal static void Reset(Random aRandom)
        {
            Dictionary<string, object> lSeed = (Dictionary<string, object>)Parse(ReadSeed());
            sRng = aRandom;
            sPaidForTests = false;
            sLastError = new GDError("No error");
            sMe = null;
            sRules = lSeed;
            sUsers = ((List<object>)lSeed["users"]).Cast<Dictionary<string, object>>().ToList();
            string lToday = Today();
            foreach (Dictionary<string, object> lUser in sUsers)
            {
                Dictionary<string, object> lProfile = Profile(lUser);
                if (lProfile.TryGetValue("lastLoginDate", out object lDate) && lDate as string == "today")
                {
                    lProfile["lastLoginDate"] = lToday;
                }
            }
            sLastId = sUsers.Count;
            sCollections = new Dictionary<string, List<Dictionary<string, object>>>();
            sLastT = 0;
            foreach (KeyValuePair<string, object> lPair in (Dictionary<string, object>)lSeed["collections"])
            {
                sCollections[lPair.Key] = ((List<object>)lPair.Value).Cast<Dictionary<string, object>>().ToList();
                foreach (Dictionary<string, object> lEntity in sCollections[lPair.Key])
                {
                    if (lEntity.ContainsKey("t"))
                    {
                        sLastT = Math.Max(sLastT, long.Parse(lEntity["t"].ToString()));
                    }
                }
            }
            GamedoniaStore.productsRequestResponse = new ProductsRequestResponse();
            GamedoniaStore.purchaseResponse = new PurchaseResponse();
            GamedoniaStoreInAppPurchases.sRequestServices.Clear();
            GamedoniaStoreInAppPurchases.sPurchaseServices.Clear();
        }

        static string ReadSeed()
        {
            System.Reflection.Assembly lAssembly = typeof(Backend).Assembly;
            string lName = lAssembly.GetManifestResourceNames().First(n => n.EndsWith("Seed.json"));
            using (StreamReader lReader = new StreamReader(lAssembly.GetManifestResourceStream(lName)))
            {
                return lReader.ReadToEnd();
            }
        }

        /// <summary>Runs the callback on a later frame, recording the error first if there is one.</summary>
        internal static void Answer(GDError aError, Action aCallback)
        {
            UnityEngine.Engine.Later(() =>
            {
                if (aError != null)
                {
                    sLastError = aError;
                }
                aCallback();
            });
        }

        internal static string Today()
        {
            return DateTime.UtcNow.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
        }

        internal static Dictionary<string, object> Profile(Dictionary<string, object> aUser)
        {
            return (Dictionary<string, object>)aUser["profile"];
        }

        #region Users

        internal static GDError CreateUser(GDUser aUser)
        {
            string lEmail = aUser?.credentials?.email ?? string.Empty;
            string lPassword = aUser?.credentials?.password ?? string.Empty;
            if (FindUser(lEmail) != null)
            {
                return new GDError("The e-mail " + lEmail + " is already registered");
            }
            Dictionary<string, object> lProfile = (Dictionary<string, object>)Copy(sRules["newUserProfile"]);
            foreach (KeyValuePair<string, object> lPair in aUser.profile)
            {
                lProfile[lPair.Key] = Copy(lPair.Value);
            }
            sLastId++;
            sUsers.Add(new Dictionary<string, object>
            {
                { "_id", "user" + sLastId }, { "email", lEmail }, { "password", lPassword }, { "profile", lProfile }
            });
            return null;
        }

        static Dictionary<string, object> FindUser(string aEmail)
        {
            return sUsers.FirstOrDefault(u => string.Equals((string)u["email"], aEmail, StringComparison.OrdinalIgnoreCase));
        }

        internal static GDError Login(string aEmail, string aPassword)
        {
            Dictionary<string, object> lUser = FindUser(aEmail ?? string.Empty);
            if (lUser == null || (string)lUser["password"] != aPassword)
            {
                return new GDError("Wrong e-mail or password");
            }
            sMe = lUser;
            return null;
        }

        internal static GDError NotLoggedIn()
        {
            return new GDError("Not logged in");
        }

        internal static GDUserProfile GetMe(out GDError aError)
        {
            aError = sMe == null ? NotLoggedIn() : null;
            if (sMe == null)
            {
                return null;
            }
            return new GDUserProfile { _id = (string)sMe["_id"], profile = (Dictionary<string, object>)Copy(sMe["profile"]) };
        }

        internal static IList SearchUsers(string aQuery, int aLimit, string aSort, int aSkip, out GDError aError)
        {
            List<Dictionary<string, object>> lPublic = sUsers.Select(u => new Dictionary<string, object>
            {
                { "_id", u["_id"] }, { "profile", Copy(u["profile"]) }
            }).ToList();
            return Search(lPublic, aQuery, aLimit, aSort, aSkip, out aError);
        }

        #endregion

        #region Data

        internal static IDictionary CreateEntity(string aCollection, IDictionary aEntity, out GDError aError)
        {
            aError = sMe == null ? NotLoggedIn() : null;
            if (sMe == null)
            {
                return null;
            }
            Dictionary<string, object> lEntity = (Dictionary<string, object>)Copy(aEntity);
            sLastT++;
            sLastId++;
            lEntity["_id"] = "entity" + sLastId;
            lEntity["t"] = sLastT.ToString(CultureInfo.InvariantCulture);
            lEntity["showtime"] = DateTime.Now.ToString("HH:mm", CultureInfo.InvariantCulture);
            lEntity["uname"] = Profile(sMe).TryGetValue("nickname", out object lName) ? lName : string.Empty;
            if (!sCollections.ContainsKey(aCollection))
            {
                sCollections[aCollection] = new List<Dictionary<string, object>>();
            }
            sCollections[aCollection].Add(lEntity);
            return (IDictionary)Copy(lEntity);
        }

        internal static IList SearchEntities(string aCollection, string aQuery, int aLimit, string aSort, int aSkip, out GDError aError)
        {
            List<Dictionary<string, object>> lAll;
            if (!sCollections.TryGetValue(aCollection ?? string.Empty, out lAll))
            {
                lAll = new List<Dictionary<string, object>>();
            }
            return Search(lAll.Select(e => (Dictionary<string, object>)Copy(e)).ToList(), aQuery, aLimit, aSort, aSkip, out aError);
        }

        #endregion

        #region Store

        internal static Product FindProduct(string aIdentifier)
        {
            foreach (Dictionary<string, object> lProduct in ((List<object>)sRules["products"]).Cast<Dictionary<string, object>>())
            {
                if ((string)lProduct["identifier"] == aIdentifier)
                {
                    return new Product
                    {
                        identifier = aIdentifier, description = lProduct["description"].ToString()
                    };
                }
            }
            return null;
        }

        #endregion

        #region Queries

        /// <summary>Filters with a Mongo-like query (field equality, dotted paths, $and, $gt), sorts
        /// by "{field:1|-1, …}", then skips and limits (0 = all).</summary>
        static IList Search(List<Dictionary<string, object>> aItems, string aQuery, int aLimit, string aSort, int aSkip, out GDError aError)
        {
            aError = null;
            object lQuery = ParseLoose(string.IsNullOrWhiteSpace(aQuery) ? "{}" : aQuery);
            object lSort = ParseLoose(string.IsNullOrWhiteSpace(aSort) ? "{}" : aSort);
            if (!(lQuery is Dictionary<string, object> lFilter) || !(lSort is Dictionary<string, object> lOrder))
            {
                aError = new GDError("Malformed query or sort: " + aQuery + " " + aSort);
                return null;
            }
            IEnumerable<Dictionary<string, object>> lFound = aItems.Where(i => Matches(i, lFilter));
            IOrderedEnumerable<Dictionary<string, object>> lSorted = lFound.OrderBy(i => 0);
            foreach (KeyValuePair<string, object> lKey in lOrder)
            {
                string lPath = lKey.Key;
                lSorted = Convert.ToDouble(lKey.Value, CultureInfo.InvariantCulture) < 0
                    ? lSorted.ThenByDescending(i => Get(i, lPath), Comparer<object>.Create(CompareValues))
                    : lSorted.ThenBy(i => Get(i, lPath), Comparer<object>.Create(CompareValues));
            }
            IEnumerable<Dictionary<string, object>> lPage = lSorted.Skip(Math.Max(0, aSkip));
            if (aLimit > 0)
            {
                lPage = lPage.Take(aLimit);
            }
            return lPage.Cast<object>().ToList();
        }

        static bool Matches(Dictionary<string, object> aItem, Dictionary<string, object> aFilter)
        {
            foreach (KeyValuePair<string, object> lPair in aFilter)
            {
                object lValue = Get(aItem, lPair.Key);
                bool lOk = lPair.Key == "$and" ? ((List<object>)lPair.Value).All(p => Matches(aItem, (Dictionary<string, object>)p))
                    : lPair.Value is Dictionary<string, object> lOperator && lOperator.ContainsKey("$gt")
                        ? lValue != null && CompareValues(lValue, lOperator["$gt"]) > 0
                    : CompareValues(lValue, lPair.Value) == 0;
                if (!lOk)
                {
                    return false;
                }
            }
            return true;
        }

        static object Get(Dictionary<string, object> aItem, string aPath)
        {
            object lValue = aItem;
            foreach (string lPart in aPath.Split('.'))
            {
                if (!(lValue is Dictionary<string, object> lDictionary) || !lDictionary.TryGetValue(lPart, out lValue))
                {
                    return null;
                }
            }
            return lValue;
        }

        /// <summary>Numbers (or numeric text) compare as numbers, anything else as text; null first.</summary>
        static int CompareValues(object aLeft, object aRight)
        {
            if (aLeft == null || aRight == null)
            {
                return (aLeft == null ? 0 : 1) - (aRight == null ? 0 : 1);
            }
            if (double.TryParse(Convert.ToString(aLeft, CultureInfo.InvariantCulture), NumberStyles.Float, CultureInfo.InvariantCulture, out double lLeft)
                && double.TryParse(Convert.ToString(aRight, CultureInfo.InvariantCulture), NumberStyles.Float, CultureInfo.InvariantCulture, out double lRight))
            {
                return lLeft.CompareTo(lRight);
            }
            return string.CompareOrdinal(Convert.ToString(aLeft, CultureInfo.InvariantCulture), Convert.ToString(aRight, CultureInfo.InvariantCulture));
        }

        #endregion

        #region Plain objects

        /// <summary>Strict JSON (comments and trailing commas allowed) to plain objects.</summary>
        internal static object Parse(string aJson)
        {
            JsonDocumentOptions lOptions = new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true };
            using (JsonDocument lDocument = JsonDocument.Parse(aJson, lOptions))
            {
                return Plain(lDocument.RootElement);
            }
        }

        static object Plain(JsonElement aElement)
        {
            switch (aElement.ValueKind)
            {
                case JsonValueKind.Object:
                    return aElement.EnumerateObject().ToDictionary(p => p.Name, p => Plain(p.Value));
                case JsonValueKind.Array:
                    return aElement.EnumerateArray().Select(Plain).ToList();
                case JsonValueKind.String:
                    return aElement.GetString();
                case JsonValueKind.Number:
                    if (aElement.TryGetInt32(out int lInt))
                    {
                        return lInt;
                    }
                    if (aElement.TryGetInt64(out long lLong))
                    {
                        return lLong;
                    }
                    return aElement.GetDouble();
                case JsonValueKind.True:
                    return true;
                case JsonValueKind.False:
                    return false;
                default:
                    return null;
            }
        }

        /// <summary>Query text as the game writes it (keys may be unquoted): turned into strict
        /// JSON, then parsed. Malformed text gives null.</summary>
        static object ParseLoose(string aText)
        {
            StringBuilder lJson = new StringBuilder();
            for (int i = 0; i < aText.Length; i++)
            {
                char c = aText[i];
                if (c == '"')
                {
                    int lEnd = i + 1;
                    while (lEnd < aText.Length && aText[lEnd] != '"')
                    {
                        lEnd += aText[lEnd] == '\\' ? 2 : 1;
                    }
                    lJson.Append(aText, i, Math.Min(lEnd + 1, aText.Length) - i);
                    i = lEnd;
                }
                else if (char.IsLetter(c) || c == '$' || c == '_')
                {
                    int lEnd = i;
                    while (lEnd < aText.Length && (char.IsLetterOrDigit(aText[lEnd]) || "$_.".IndexOf(aText[lEnd]) >= 0))
                    {
                        lEnd++;
                    }
                    string lWord = aText.Substring(i, lEnd - i);
                    lJson.Append(lWord == "true" || lWord == "false" || lWord == "null" ? lWord : "\"" + lWord + "\"");
                    i = lEnd - 1;
                }
                else
                {
                    lJson.Append(c);
                }
            }
            try
            {
                return Parse(lJson.ToString());
            }
            catch (JsonException)
            {
                return null;
            }
        }

        /// <summary>A deep copy, so that what the game holds never changes behind its back.</summary>
        internal static object Copy(object aValue)
        {
            if (aValue is IDictionary lDictionary)
            {
                Dictionary<string, object> lCopy = new Dictionary<string, object>();
                foreach (DictionaryEntry lEntry in lDictionary)
                {
                    lCopy[lEntry.Key.ToString()] = Copy(lEntry.Value);
                }
                return lCopy;
            }
            if (aValue is IList lList)
            {
                return lList.Cast<object>().Select(Copy).ToList();
            }
            return aValue;
        }

        #endregion
    }
}
