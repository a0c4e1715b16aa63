// Stand-in for the Gamedonia backend SDK (the service is not to be had): the calls the game makes,
// answered by the in-memory backend in Backend.cs. Every callback runs on a later frame.
using System;
using System.Collections;
using System.Collections.Generic;

namespace Gamedonia
{
    /// <summary>Why a call failed; ToString gives the readable message.</summary>
    public class GDError
    {
        private readonly string mMessage;

        public GDError(string aMessage)
        {
            mMessage = aMessage;
        }

        public override string ToString()
        {
            return mMessage;
        }
    }

    public class Gamedonia
    {
        /// <summary>The error of the last call whose callback reported failure.</summary>
        public static GDError getLastError()
        {
            return Backend.sLastError;
        }
    }

    public class Credentials
    {
        public string email;
        public string password;
    }

    /// <summary>A user to create: credentials plus the first profile values.</summary>
    public class GDUser
    {
        public Credentials credentials = new Credentials();
        public Dictionary<string, object> profile = new Dictionary<string, object>();
    }

    /// <summary>A stored user as the server answers it: its id and profile.</summary>
    public class GDUserProfile
    {
        public string _id;
        public Dictionary<string, object> profile = new Dictionary<string, object>();
    }

    public static class GamedoniaUsers
    {
        /// <summary>Fails when the e-mail is taken or a credential is empty. Does not log in.</summary>
        public static void CreateUser(GDUser aUser, Action<bool> aCallback)
        {
            GDError lError = Backend.CreateUser(aUser);
            Backend.Answer(lError, () => aCallback(lError == null));
        }

        public static void LoginUserWithEmail(string aEmail, string aPassword, Action<bool> aCallback)
        {
            GDError lError = Backend.Login(aEmail, aPassword);
            Backend.Answer(lError, () => aCallback(lError == null));
        }

        /// <summary>The logged-in user's id and profile (a copy).</summary>
        public static void GetMe(Action<bool, GDUserProfile> aCallback)
        {
            GDUserProfile lMe = Backend.GetMe(out GDError lError);
            Backend.Answer(lError, () => aCallback(lError == null, lMe));
        }

        /// <summary>Users as {_id, profile} dictionaries, filtered, sorted (e.g.
        /// "{profile.mmr:-1}"), skipped and limited (0 = no limit).</summary>
        public static void Search(string aQuery, int aLimit, string aSort, int aSkip, Action<bool, IList> aCallback)
        {
            IList lFound = Backend.SearchUsers(aQuery, aLimit, aSort, aSkip, out GDError lError);
            Backend.Answer(lError, () => aCallback(lError == null, lFound));
        }
    }

    public static class GamedoniaData
    {
        /// <summary>Stores an entity; the server adds _id, an increasing numeric "t" (as text),
        /// "showtime" and the sender's nickname "uname".</summary>
        public static void Create(string aCollection, IDictionary aEntity, Action<bool, IDictionary> aCallback)
        {
            IDictionary lCreated = Backend.CreateEntity(aCollection, aEntity, out GDError lError);
            Backend.Answer(lError, () => aCallback(lError == null, lCreated));
        }

        /// <summary>Entities of a collection matching a query such as "{}" or
        /// "{$and: [{ty:\"message\"}, {t:{$gt:\"5\"}}]}", sorted, skipped and limited (0 = no
        /// limit).</summary>
        public static void Search(string aCollection, string aQuery, int aLimit, string aSort, int aSkip, Action<bool, IList> aCallback)
        {
            IList lFound = Backend.SearchEntities(aCollection, aQuery, aLimit, aSort, aSkip, out GDError lError);
            Backend.Answer(lError, () => aCallback(lError == null, lFound));
        }
    }

    public static class GamedoniaScripts
    {
        /// <summary>Runs a cloud script over the logged-in user's profile (see Scripts.cs).</summary>
        public static void Run(string aScript, IDictionary aArguments, Action<bool, object> aCallback)
        {
            object lAnswer = Scripts.Run(aScript, aArguments, out GDError lError);
            Backend.Answer(lError, () => aCallback(lError == null, lAnswer));
        }
    }

    public delegate void InAppEventHandler();

    /// <summary>Receives one store answer: the services registered when an answer arrives are
    /// told and then dropped (the game registers a new one after each purchase).</summary>
    public class GDInAppService
    {
        public event InAppEventHandler RegisterEvent;

        internal void Raise()
        {
            RegisterEvent?.Invoke();
        }
    }

    public static class GamedoniaStoreInAppPurchases
    {
        internal static List<GDInAppService> sRequestServices = new List<GDInAppService>();
        internal static List<GDInAppService> sPurchaseServices = new List<GDInAppService>();

        public static void AddRequestService(GDInAppService aService)
        {
            sRequestServices.Add(aService);
        }

        public static void AddPurchaseService(GDInAppService aService)
        {
            sPurchaseServices.Add(aService);
        }

        internal static void Tell(List<GDInAppService> aServices)
        {
            List<GDInAppService> lServices = new List<GDInAppService>(aServices);
            aServices.Clear();
            foreach (GDInAppService lService in lServices)
            {
                lService.Raise();
            }
        }
    }

    public class Product
    {
        public string identifier;
        public string description;
    }

    public class ProductsRequestResponse
    {
        public bool success;
        public Dictionary<string, Product> products = new Dictionary<string, Product>();
    }

    public class PurchaseResponse
    {
        public bool success;
        public string status;
        public string identifier;
        public string message;
    }

    public static class GamedoniaStore
    {
        public static ProductsRequestResponse productsRequestResponse = new ProductsRequestResponse();
        public static PurchaseResponse purchaseResponse = new PurchaseResponse();

        /// <summary>Answers the seed's products among the ids asked, then tells the request
        /// services.</summary>
        public static void RequestProducts(string[] aIdentifiers, int aCount)
        {
            ProductsRequestResponse lResponse = new ProductsRequestResponse { success = true };
            for (int i = 0; i < aCount && i < aIdentifiers.Length; i++)
            {
                Product lProduct = Backend.FindProduct(aIdentifiers[i]);
                if (lProduct != null)
                {
                    lResponse.products[lProduct.identifier] = lProduct;
                }
            }
            UnityEngine.Engine.Later(() =>
            {
                productsRequestResponse = lResponse;
                GamedoniaStoreInAppPurchases.Tell(GamedoniaStoreInAppPurchases.sRequestServices);
            });
        }

        /// <summary>No payment can be taken here: the answer is unpaid (success false) unless a
        /// test called GamedoniaBackend.SetPaidForTests(true). Then tells the purchase services.</summary>
        public static void BuyProduct(string aIdentifier)
        {
            PurchaseResponse lResponse = new PurchaseResponse { identifier = aIdentifier };
            if (Backend.FindProduct(aIdentifier) == null)
            {
                lResponse.status = "FAILED";
                lResponse.message = "Unknown product " + aIdentifier;
            }
            else if (Backend.sPaidForTests)
            {
                lResponse.success = true;
                lResponse.status = "SUCCESS";
                lResponse.message = string.Empty;
            }
            else
            {
                lResponse.status = "FAILED";
                lResponse.message = "Payments are not available in this build";
            }
            Console.WriteLine("[Gamedonia] purchase of " + aIdentifier + ": " + lResponse.status);
            UnityEngine.Engine.Later(() =>
            {
                purchaseResponse = lResponse;
                GamedoniaStoreInAppPurchases.Tell(GamedoniaStoreInAppPurchases.sPurchaseServices);
            });
        }
    }

    /// <summary>Not part of the SDK: the stand-in's own controls, for tests and the host.</summary>
    public static class GamedoniaBackend
    {
        /// <summary>Forgets everything and re-seeds from Seed.json (nobody is logged in), with a
        /// fixed seed for every random draw (battles, boosters).</summary>
        public static void Reset(int aRandomSeed)
        {
            Backend.Reset(new Random(aRandomSeed));
        }

        /// <summary>Makes the store answer purchases as paid (true) or unpaid (false, the default).</summary>
        public static void SetPaidForTests(bool aPaid)
        {
            Backend.sPaidForTests = aPaid;
        }
    }
}

namespace Gamedonia.MiniJSON
{
    // The game imports this namespace but uses nothing from it; a namespace reaches another
    // assembly only through a type it holds.
    internal static class Placeholder { }
}
