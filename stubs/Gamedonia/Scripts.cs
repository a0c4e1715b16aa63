// Stand-in for the game's Gamedonia cloud scripts (the service is not to be had): one short
// function per script name, over the logged-in user's stored profile, answering the keys the game
// reads. The numbers the server decides (prices, rewards, energy…) come from Seed.json.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Gamedonia
{
    /// <summary>
    /// Run finds the handler for a script name in a table (an unknown name throws
    /// KeyNotFoundException), passes it a copy of the arguments and the logged-in user's stored
    /// profile, which the handler changes in place, and returns a copy of the handler's answer. A
    /// handler reports failure through Fail, which sets the shared static error field; Run clears
    /// that field before each call and, if it is set afterwards, returns null together with a
    /// GDError. Server-side numbers are read from the seed rules by dotted path, and a missing rule
    /// or profile key reads as 0 or an empty string, so most handlers carry on rather than fail.
    /// Energy is regenerated lazily, each time a handler reads it, and rewards go through one
    /// helper that adds them to the profile and answers a fixed set of reward keys.
    /// </summary>
    internal static class Scripts
    {
        static readonly string[] sBoosterTypes = { "novice", "advanced", "expert", "alenia", "mirya", "kaar" };
        static readonly string[] sRewardKeys =
        {
            "gold", "xp", "essences", "booster1", "booster1qty", "booster2", "booster2qty", "booster3", "booster3qty",
            "card1", "card1qty", "card2", "card2qty", "card3", "card3qty"
        };

        static string sError;

        static readonly Dictionary<string, Func<Dictionary<string, object>, Dictionary<string, object>, object>> sScripts =
            new Dictionary<string, Func<Dictionary<string, object>, Dictionary<string, object>, object>>
        {
            { "getlastversion", (aArguments, aProfile) => Answer("gameVersion", RuleInt("gameVersion")) },
            { "getenergy", GetEnergy },
            { "logineveryday", LoginEveryday },
            { "checklevelup", CheckLevelUp },
            { "savedeck", SaveDeck },
            { "updatedecks", UpdateDecks },
            { "stascript", (aArguments, aProfile) => { Add(aProfile, "essences", Int(aArguments, "sta")); return Answer(); } },
            { "joinchatroom", (aArguments, aProfile) => Answer() },
            { "claiminbox", ClaimInbox },
            { "buybooster", BuyBooster },
            { "openbooster", OpenBooster },
            { "setbattledeck", SetBattleDeck },
            { "dobattle", DoBattle },
            { "finishbattle", FinishBattle },
            { "docampaignbattle", DoCampaignBattle },
            { "finishbattlecampaign", FinishBattleCampaign },
            { "claimpvprewards", ClaimPvpRewards },
            { "endtutorial", EndTutorial },
        };

        internal static object Run(string aScript, IDictionary aArguments, out GDError aError)
        {
            aError = null;
            sError = null;
            Dictionary<string, object> lArguments = (Dictionary<string, object>)Backend.Copy(aArguments) ?? new Dictionary<string, object>();
            object lAnswer = sScripts[aScript](lArguments, Backend.Profile(Backend.sMe));
            if (sError != null)
            {
                aError = new GDError(sError);
                return null;
            }
            return Backend.Copy(lAnswer);
        }

        #region Scripts

        static object GetEnergy(Dictionary<string, object> aArguments, Dictionary<string, object> aProfile)
        {
            Regenerate(aProfile);
            return Answer("energyLeft", Int(aProfile, "energy"), "energyMax", RuleInt("energy.max"));
        }

        /// <summary>The first call of a UTC day answers the next day of the ten-day cycle (and gives
        /// its reward, as the client does locally); later calls that day answer 0.</summary>
        static object LoginEveryday(Dictionary<string, object> aArguments, Dictionary<string, object> aProfile)
        {
            if (Str(aProfile, "lastLoginDate") == Backend.Today())
            {
                return Answer("days", 0);
            }
            int lDay = Int(aProfile, "loginDays") % 10 + 1;
            aProfile["loginDays"] = lDay;
            aProfile["lastLoginDate"] = Backend.Today();
            aProfile["todayWins"] = 0;
            aProfile["todayClaimedReward"] = false;
            Reward(aProfile, Rule("rewards.loginDays." + lDay));
            return Answer("days", lDay);
        }

        /// <summary>Levels follow the client's GetRequiredXpForLevel: level L is left when xp passes
        /// Required(L + 1), Required(L) = base + step·L(L+1)/2.</summary>
        static object CheckLevelUp(Dictionary<string, object> aArguments, Dictionary<string, object> aProfile)
        {
            int lLevel = Int(aProfile, "playerLevel");
            int lXp = Int(aProfile, "xp");
            int lGained = 0;
            while (lXp > RequiredXp(lLevel + 1))
            {
                lLevel++;
                lGained++;
            }
            Dictionary<string, object> lAnswer = lGained > 0 ? Reward(aProfile, Rule("rewards.levelUp")) : Reward(aProfile, null);
            aProfile["playerLevel"] = lLevel;
            lAnswer["hasLeveledUp"] = lGained > 0;
            lAnswer["currentXP"] = lXp;
            lAnswer["level"] = lLevel;
            return lAnswer;
        }

        static object SaveDeck(Dictionary<string, object> aArguments, Dictionary<string, object> aProfile)
        {
            for (int i = 1; i <= 10; i++)
            {
                if (aArguments.ContainsKey("DeckData" + i))
                {
                    aProfile["deck" + i] = Str(aArguments, "DeckData" + i);
                }
            }
            return Answer();
        }

        /// <summary>Sent after a deletion: every deck the request does not name becomes empty.</summary>
        static object UpdateDecks(Dictionary<string, object> aArguments, Dictionary<string, object> aProfile)
        {
            for (int i = 1; i <= 10; i++)
            {
                aProfile["deck" + i] = Str(aArguments, "DeckData" + i);
            }
            return Answer();
        }

        /// <summary>Claims "InboxN": answers its rewards and title, and renumbers the rest
        /// Inbox1..N (the client reads them in that order). questFaction/questNumber repeat the
        /// player's current Alenia quest, since the client applies them.</summary>
        static object ClaimInbox(Dictionary<string, object> aArguments, Dictionary<string, object> aProfile)
        {
            Dictionary<string, object> lInbox = aProfile["Inbox"] as Dictionary<string, object> ?? new Dictionary<string, object>();
            string lName = Str(aArguments, "InboxToClaim");
            if (!(lInbox.TryGetValue(lName, out object lValue) && lValue is Dictionary<string, object> lItem))
            {
                return Fail("Nothing to claim in " + lName);
            }
            List<object> lRest = Enumerable.Range(1, lInbox.Count).Select(i => "Inbox" + i)
                .Where(k => k != lName && lInbox.ContainsKey(k)).Select(k => lInbox[k]).ToList();
            lInbox.Clear();
            for (int i = 0; i < lRest.Count; i++)
            {
                lInbox["Inbox" + (i + 1)] = lRest[i];
            }
            Dictionary<string, object> lAnswer = Reward(aProfile, lItem.TryGetValue("rewards", out object lRewards) ? lRewards : null);
            lAnswer["inboxToDelete"] = Str(lItem, "title");
            lAnswer["questFaction"] = "Alenia";
            lAnswer["questNumber"] = NextQuest(aProfile, "Alenia");
            return lAnswer;
        }

        /// <summary>boosterType 0..5 = novice, advanced, expert, alenia, mirya, kaar (the slot the
        /// client adds to); currency "gold" or anything else for essences.</summary>
        static object BuyBooster(Dictionary<string, object> aArguments, Dictionary<string, object> aProfile)
        {
            int lSlot = Int(aArguments, "boosterType");
            int lQty = Int(aArguments, "boosterQty");
            Dictionary<string, object> lBooster = (Dictionary<string, object>)Rule("boosters." + sBoosterTypes[lSlot]);
            string lCurrency = Str(aArguments, "currency") == "gold" ? "gold" : "essences";
            int lCost = Int(lBooster, lCurrency) * lQty;
            bool lBought = Int(aProfile, lCurrency) >= lCost;
            if (lBought)
            {
                Add(aProfile, lCurrency, -lCost);
                Add(aProfile, Str(lBooster, "profileKey"), lQty);
            }
            return Answer("buySucceed", lBought, "buyQty", lBought ? lQty : 0, "buyPackNumber", lSlot,
                "goldRemaining", Int(aProfile, "gold"), "essencesRemaining", Int(aProfile, "essences"));
        }

        /// <summary>Answers a list: five card ids (-1 for none), how many are real, the booster's
        /// slot and how many of it are left. The cards join the profile's counts.</summary>
        static object OpenBooster(Dictionary<string, object> aArguments, Dictionary<string, object> aProfile)
        {
            Dictionary<string, object> lBooster = (Dictionary<string, object>)Rule("boosters." + Str(aArguments, "BoosterType"));
            string lKey = Str(lBooster, "profileKey");
            Add(aProfile, lKey, -1);
            List<object> lPool = (List<object>)lBooster["pool"];
            List<object> lAnswer = new List<object>();
            int lCount = Math.Min(5, Int(lBooster, "cards"));
            for (int i = 0; i < 5; i++)
            {
                int lCard = i < lCount ? Convert.ToInt32(lPool[Backend.sRng.Next(lPool.Count)]) : -1;
                if (lCard != -1)
                {
                    Add(aProfile, "card" + lCard, 1);
                }
                lAnswer.Add(lCard);
            }
            lAnswer.Add(lCount);
            lAnswer.Add(Int(lBooster, "slot"));
            lAnswer.Add(Int(aProfile, lKey));
            return lAnswer;
        }

        static object SetBattleDeck(Dictionary<string, object> aArguments, Dictionary<string, object> aProfile)
        {
            aProfile["deckUsedInBattlegrounds"] = Str(aArguments, "deckUsedInBattlegrounds");
            aProfile["deckUsedInBattlegroundsPosition"] = Str(aArguments, "deckUsedInBattlegroundsPosition");
            return Answer();
        }

        /// <summary>The opponent is the other user with a deck whose mmr is nearest the player's,
        /// within matchMmrRange; none (or no deck of one's own) answers returnedOk false.</summary>
        static object DoBattle(Dictionary<string, object> aArguments, Dictionary<string, object> aProfile)
        {
            Dictionary<string, object> lAnswer = Answer("hasEnoughEnergy", false, "returnedOk", false, "myDeck", "",
                "opponentDeck", "", "opponentId", "", "randomString", "", "player1", Backend.sMe["_id"],
                "playerNickname", Str(aProfile, "nickname"), "opponentNickname", "", "idBattle", "", "energyToSubstract", 0);
            int lCost = RuleInt("energy.pvpCost");
            Regenerate(aProfile);
            if (Int(aProfile, "energy") < lCost)
            {
                return lAnswer;
            }
            lAnswer["hasEnoughEnergy"] = true;
            int lMmr = Int(aProfile, "mmr");
            Dictionary<string, object> lOpponent = Backend.sUsers
                .Where(u => u != Backend.sMe && BattleDeck(Backend.Profile(u)) != string.Empty)
                .Where(u => Math.Abs(Int(Backend.Profile(u), "mmr") - lMmr) <= RuleInt("matchMmrRange"))
                .OrderBy(u => Math.Abs(Int(Backend.Profile(u), "mmr") - lMmr)).ThenBy(u => Backend.sRng.Next())
                .FirstOrDefault();
            if (lOpponent == null || BattleDeck(aProfile) == string.Empty)
            {
                return lAnswer;
            }
            Add(aProfile, "energy", -lCost);
            string lId = "battle" + (++Backend.sLastId);
            lAnswer["returnedOk"] = true;
            lAnswer["myDeck"] = BattleDeck(aProfile);
            lAnswer["opponentDeck"] = BattleDeck(Backend.Profile(lOpponent));
            lAnswer["opponentId"] = lOpponent["_id"];
            lAnswer["opponentNickname"] = Str(Backend.Profile(lOpponent), "nickname");
            lAnswer["randomString"] = RandomString();
            lAnswer["idBattle"] = lId;
            lAnswer["energyToSubstract"] = lCost;
            return lAnswer;
        }

        /// <summary>Winner 1 or 2 names player1 or the other; a win grants rewards.battleWin (gold,
        /// xp, mmr) and a today's win, a loss takes rewards.battleLoss.mmr.</summary>
        static object FinishBattle(Dictionary<string, object> aArguments, Dictionary<string, object> aProfile)
        {
            bool lDraw = Str(aArguments, "IsADraw").ToLowerInvariant() == "true";
            bool lWon = !lDraw && (Int(aArguments, "Winner") == 1) == (Str(aArguments, "player1") == (string)Backend.sMe["_id"]);
            Dictionary<string, object> lWin = (Dictionary<string, object>)Rule("rewards.battleWin");
            if (lWon)
            {
                Add(aProfile, "gold", Int(lWin, "gold"));
                Add(aProfile, "xp", Int(lWin, "xp"));
                Add(aProfile, "mmr", Int(lWin, "mmr"));
                Add(aProfile, "todayWins", 1);
            }
            else if (!lDraw)
            {
                aProfile["mmr"] = Math.Max(0, Int(aProfile, "mmr") - RuleInt("rewards.battleLoss.mmr"));
            }
            return Answer("won", lWon, "gold", lWon ? Int(lWin, "gold") : 0, "xp", lWon ? Int(lWin, "xp") : 0,
                "mmr", Int(aProfile, "mmr"), "todayWins", Int(aProfile, "todayWins"));
        }

        /// <summary>The energy is the quest's (quests.&lt;number&gt;&lt;Faction&gt;.energy); the decks
        /// come back as sent.</summary>
        static object DoCampaignBattle(Dictionary<string, object> aArguments, Dictionary<string, object> aProfile)
        {
            int lCost = RuleInt("quests." + Str(aArguments, "questNumber") + Str(aArguments, "questFaction") + ".energy");
            Regenerate(aProfile);
            if (Int(aProfile, "energy") < lCost)
            {
                return Answer("hasEnoughEnergy", false, "playerDeck", "", "opponentDeck", "", "randomString", "", "energyToSubstract", 0);
            }
            Add(aProfile, "energy", -lCost);
            return Answer("hasEnoughEnergy", true, "playerDeck", Str(aArguments, "playerDeck"), "opponentDeck", Str(aArguments, "opponentDeck"),
                "randomString", RandomString(), "energyToSubstract", lCost);
        }

        /// <summary>Records the quest as done, grants its reward and answers the next quest number
        /// (the last quest stays last).</summary>
        static object FinishBattleCampaign(Dictionary<string, object> aArguments, Dictionary<string, object> aProfile)
        {
            string lFaction = Str(aArguments, "Faction");
            int lNumber = Int(aArguments, "QuestNumber");
            aProfile["questProgression" + lFaction] = Math.Max(Int(aProfile, "questProgression" + lFaction), lNumber);
            Dictionary<string, object> lAnswer = Reward(aProfile, Rule("quests." + lNumber + lFaction + ".reward"));
            lAnswer["questFaction"] = lFaction;
            lAnswer["questNumber"] = NextQuest(aProfile, lFaction);
            return lAnswer;
        }

        static object ClaimPvpRewards(Dictionary<string, object> aArguments, Dictionary<string, object> aProfile)
        {
            aProfile["todayClaimedReward"] = true;
            return Reward(aProfile, Rule("rewards.pvpDaily.reward"));
        }

        static object EndTutorial(Dictionary<string, object> aArguments, Dictionary<string, object> aProfile)
        {
            aProfile["hasEndedTutorial"] = true;
            Reward(aProfile, Rule("rewards.tutorial"));
            return Answer();
        }

        #endregion

        #region Helpers

        static object Fail(string aWhy)
        {
            sError = aWhy;
            return null;
        }

        /// <summary>A dictionary from key, value, key, value…</summary>
        static Dictionary<string, object> Answer(params object[] aPairs)
        {
            Dictionary<string, object> lAnswer = new Dictionary<string, object>();
            for (int i = 0; i + 1 < aPairs.Length; i += 2)
            {
                lAnswer[(string)aPairs[i]] = aPairs[i + 1];
            }
            return lAnswer;
        }

        /// <summary>A seed value by dotted path, e.g. "rewards.battleWin.gold"; null if absent.</summary>
        static object Rule(string aPath)
        {
            object lValue = Backend.sRules;
            foreach (string lPart in aPath.Split('.'))
            {
                if (!(lValue is Dictionary<string, object> lDictionary) || !lDictionary.TryGetValue(lPart, out lValue))
                {
                    return null;
                }
            }
            return lValue;
        }

        static int RuleInt(string aPath)
        {
            return Convert.ToInt32(Rule(aPath) ?? 0, CultureInfo.InvariantCulture);
        }

        static string Str(Dictionary<string, object> aValues, string aKey)
        {
            return aValues.TryGetValue(aKey, out object lValue) && lValue != null ? Convert.ToString(lValue, CultureInfo.InvariantCulture) : string.Empty;
        }

        static int Int(Dictionary<string, object> aValues, string aKey)
        {
            return int.TryParse(Str(aValues, aKey), NumberStyles.Integer, CultureInfo.InvariantCulture, out int lValue) ? lValue : 0;
        }

        static void Add(Dictionary<string, object> aProfile, string aKey, int aAmount)
        {
            aProfile[aKey] = Int(aProfile, aKey) + aAmount;
        }

        /// <summary>The reward answer R: every key present ("" for none), taken from a seed reward
        /// and added to the profile. booster1 is a profile key (boostersNovice), booster2/3 a
        /// reward name (BoosterNovice), cardN "card&lt;id&gt;".</summary>
        static Dictionary<string, object> Reward(Dictionary<string, object> aProfile, object aSeedReward)
        {
            Dictionary<string, object> lSeed = aSeedReward as Dictionary<string, object> ?? new Dictionary<string, object>();
            Dictionary<string, object> lReward = sRewardKeys.ToDictionary(k => k, k => lSeed.TryGetValue(k, out object v) && v != null ? v : (object)string.Empty);
            foreach (string lKey in new[] { "gold", "xp", "essences" })
            {
                Add(aProfile, lKey, Int(lReward, lKey));
            }
            foreach (string lItem in new[] { "booster1", "booster2", "booster3", "card1", "card2", "card3" })
            {
                string lKey = Str(lReward, lItem);
                if (lKey.StartsWith("Booster"))
                {
                    lKey = "boosters" + lKey.Substring("Booster".Length);
                }
                if (lKey != string.Empty)
                {
                    Add(aProfile, lKey, Int(lReward, lItem + "qty"));
                }
            }
            return lReward;
        }

        static int RequiredXp(int aLevel)
        {
            return RuleInt("xpForLevel.base") + RuleInt("xpForLevel.step") * aLevel * (aLevel + 1) / 2;
        }

        /// <summary>The next quest of a faction, never past its last one in the seed.</summary>
        static int NextQuest(Dictionary<string, object> aProfile, string aFaction)
        {
            int lLast = ((Dictionary<string, object>)Rule("quests")).Keys.Where(k => k.EndsWith(aFaction))
                .Select(k => int.TryParse(k.Substring(0, k.Length - aFaction.Length), out int n) ? n : 0).DefaultIfEmpty(1).Max();
            return Math.Min(Int(aProfile, "questProgression" + aFaction) + 1, lLast);
        }

        /// <summary>Adds the energy regained since energyTime (one per energy.regenSeconds, up to
        /// energy.max). The clock is the engine's real-time one, as the client's energy timer.</summary>
        static void Regenerate(Dictionary<string, object> aProfile)
        {
            long lNow = (long)UnityEngine.Time.realtimeSinceStartup;
            int lMax = RuleInt("energy.max");
            int lRegen = Math.Max(1, RuleInt("energy.regenSeconds"));
            long.TryParse(Str(aProfile, "energyTime"), out long lSince);
            long lGained = Math.Max(0, (lNow - lSince) / lRegen);
            int lEnergy = (int)Math.Min(lMax, Int(aProfile, "energy") + lGained);
            aProfile["energy"] = lEnergy;
            aProfile["energyTime"] = lEnergy >= lMax ? lNow : lSince + lGained * lRegen;
        }

        static string BattleDeck(Dictionary<string, object> aProfile)
        {
            string lDeck = Str(aProfile, "deckUsedInBattlegrounds");
            return lDeck != string.Empty ? lDeck : Str(aProfile, "deck1");
        }

        /// <summary>The numbers C_CombatModule pops, each ending with '-'.</summary>
        static string RandomString()
        {
            return string.Concat(Enumerable.Range(0, RuleInt("randomNumbers")).Select(i => Backend.sRng.Next(0, 10000) + "-"));
        }

        #endregion
    }
}
