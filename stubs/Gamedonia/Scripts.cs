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
    internal static class Scripts
    {
        static readonly string[] sBoosterTypes = { "novice", "advanced", "expert", "alenia", "mirya", "kaar" };
        static readonly string[] sRewardKeys =
        {
            "gold", "xp", "essences", "booster1", "booster1qty", "booster2", "booster2qty", "booster3", "booster3qty",
            "card1", "card1qty", "card2", "card2qty", "card3", "card3qty"
        };

        /// <summary>idBattle → (player id, opponent id) of the pvp battles not finished yet.</summary>
        static readonly Dictionary<string, string[]> sBattles = new Dictionary<string, string[]>();
        /// <summary>Player id → the quest id ("1Alenia") of the campaign battle not finished yet.</summary>
        static readonly Dictionary<string, string> sQuestBattles = new Dictionary<string, string>();
        static string sError;

        static readonly Dictionary<string, Func<Dictionary<string, object>, Dictionary<string, object>, object>> sScripts =
            new Dictionary<string, Func<Dictionary<string, object>, Dictionary<string, object>, object>>
        {
            { "getlastversion", (a, p) => Answer("gameVersion", RuleInt("gameVersion")) },
            { "getenergy", GetEnergy },
            { "logineveryday", LoginEveryday },
            { "checklevelup", CheckLevelUp },
            { "savedeck", SaveDeck },
            { "updatedecks", UpdateDecks },
            { "stascript", (a, p) => { Add(p, "essences", Int(a, "sta")); return Answer(); } },
            { "joinchatroom", (a, p) => Answer() },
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
            if (aScript == null || !sScripts.ContainsKey(aScript))
            {
                aError = new GDError("Unknown script " + aScript);
                return null;
            }
            if (Backend.Me == null)
            {
                aError = Backend.NotLoggedIn();
                return null;
            }
            sError = null;
            Dictionary<string, object> lArguments = (Dictionary<string, object>)Backend.Copy(aArguments) ?? new Dictionary<string, object>();
            object lAnswer;
            try
            {
                lAnswer = sScripts[aScript](lArguments, Backend.Profile(Backend.Me));
            }
            catch (Exception lException)
            {
                sError = "Script " + aScript + " failed: " + lException.Message;
                lAnswer = null;
            }
            if (sError != null)
            {
                aError = new GDError(sError);
                return null;
            }
            return Backend.Copy(lAnswer);
        }

        internal static void Reset()
        {
            sBattles.Clear();
            sQuestBattles.Clear();
        }

        #region Scripts

        static object GetEnergy(Dictionary<string, object> a, Dictionary<string, object> p)
        {
            Regenerate(p);
            return Answer("energyLeft", Int(p, "energy"), "energyMax", RuleInt("energy.max"));
        }

        /// <summary>The first call of a UTC day answers the next day of the ten-day cycle (and gives
        /// its reward, as the client does locally); later calls that day answer 0.</summary>
        static object LoginEveryday(Dictionary<string, object> a, Dictionary<string, object> p)
        {
            if (Str(p, "lastLoginDate") == Backend.Today())
            {
                return Answer("days", 0);
            }
            int lDay = Int(p, "loginDays") % 10 + 1;
            p["loginDays"] = lDay;
            p["lastLoginDate"] = Backend.Today();
            p["todayWins"] = 0;
            p["todayClaimedReward"] = false;
            Reward(p, Rule("rewards.loginDays." + lDay));
            return Answer("days", lDay);
        }

        /// <summary>Levels follow the client's GetRequiredXpForLevel: level L is left when xp passes
        /// Required(L + 1), Required(L) = base + step·L(L+1)/2.</summary>
        static object CheckLevelUp(Dictionary<string, object> a, Dictionary<string, object> p)
        {
            int lLevel = Int(p, "playerLevel");
            int lXp = Int(p, "xp");
            int lGained = 0;
            while (lXp > RequiredXp(lLevel + 1))
            {
                lLevel++;
                lGained++;
            }
            Dictionary<string, object> lAnswer = lGained > 0 ? Reward(p, Rule("rewards.levelUp")) : Reward(p, null);
            p["playerLevel"] = lLevel;
            lAnswer["hasLeveledUp"] = lGained > 0;
            lAnswer["currentXP"] = lXp;
            lAnswer["level"] = lLevel;
            return lAnswer;
        }

        static object SaveDeck(Dictionary<string, object> a, Dictionary<string, object> p)
        {
            for (int i = 1; i <= 10; i++)
            {
                if (a.ContainsKey("DeckData" + i))
                {
                    p["deck" + i] = Str(a, "DeckData" + i);
                }
            }
            return Answer();
        }

        /// <summary>Sent after a deletion: every deck the request does not name becomes empty.</summary>
        static object UpdateDecks(Dictionary<string, object> a, Dictionary<string, object> p)
        {
            for (int i = 1; i <= 10; i++)
            {
                p["deck" + i] = Str(a, "DeckData" + i);
            }
            return Answer();
        }

        /// <summary>Claims "InboxN": answers its rewards and title, and renumbers the rest
        /// Inbox1..N (the client reads them in that order). questFaction/questNumber repeat the
        /// player's current Alenia quest, since the client applies them.</summary>
        static object ClaimInbox(Dictionary<string, object> a, Dictionary<string, object> p)
        {
            Dictionary<string, object> lInbox = p["Inbox"] as Dictionary<string, object> ?? new Dictionary<string, object>();
            string lName = Str(a, "InboxToClaim");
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
            Dictionary<string, object> lAnswer = Reward(p, lItem.TryGetValue("rewards", out object lRewards) ? lRewards : null);
            lAnswer["inboxToDelete"] = Str(lItem, "title");
            lAnswer["questFaction"] = "Alenia";
            lAnswer["questNumber"] = NextQuest(p, "Alenia");
            return lAnswer;
        }

        /// <summary>boosterType 0..5 = novice, advanced, expert, alenia, mirya, kaar (the slot the
        /// client adds to); currency "gold" or anything else for essences.</summary>
        static object BuyBooster(Dictionary<string, object> a, Dictionary<string, object> p)
        {
            int lSlot = Int(a, "boosterType");
            int lQty = Int(a, "boosterQty");
            if (lSlot < 0 || lSlot >= sBoosterTypes.Length)
            {
                return Fail("Unknown booster type " + lSlot);
            }
            Dictionary<string, object> lBooster = (Dictionary<string, object>)Rule("boosters." + sBoosterTypes[lSlot]);
            string lCurrency = Str(a, "currency") == "gold" ? "gold" : "essences";
            int lCost = Int(lBooster, lCurrency) * lQty;
            bool lBought = lQty > 0 && Int(p, lCurrency) >= lCost;
            if (lBought)
            {
                Add(p, lCurrency, -lCost);
                Add(p, Str(lBooster, "profileKey"), lQty);
            }
            return Answer("buySucceed", lBought, "buyQty", lBought ? lQty : 0, "buyPackNumber", lSlot,
                "goldRemaining", Int(p, "gold"), "essencesRemaining", Int(p, "essences"));
        }

        /// <summary>Answers a list: five card ids (-1 for none), how many are real, the booster's
        /// slot and how many of it are left. The cards join the profile's counts.</summary>
        static object OpenBooster(Dictionary<string, object> a, Dictionary<string, object> p)
        {
            string lType = Str(a, "BoosterType").ToLowerInvariant();
            if (!sBoosterTypes.Contains(lType))
            {
                return Fail("Unknown booster type " + lType);
            }
            Dictionary<string, object> lBooster = (Dictionary<string, object>)Rule("boosters." + lType);
            string lKey = Str(lBooster, "profileKey");
            if (Int(p, lKey) <= 0)
            {
                return Fail("No " + lType + " booster to open");
            }
            Add(p, lKey, -1);
            List<object> lPool = (List<object>)lBooster["pool"];
            List<object> lAnswer = new List<object>();
            int lCount = Math.Min(5, Int(lBooster, "cards"));
            for (int i = 0; i < 5; i++)
            {
                int lCard = i < lCount ? Convert.ToInt32(lPool[Backend.Rng.Next(lPool.Count)]) : -1;
                if (lCard != -1)
                {
                    Add(p, "card" + lCard, 1);
                }
                lAnswer.Add(lCard);
            }
            lAnswer.Add(lCount);
            lAnswer.Add(Int(lBooster, "slot"));
            lAnswer.Add(Int(p, lKey));
            return lAnswer;
        }

        static object SetBattleDeck(Dictionary<string, object> a, Dictionary<string, object> p)
        {
            p["deckUsedInBattlegrounds"] = Str(a, "deckUsedInBattlegrounds");
            p["deckUsedInBattlegroundsPosition"] = Str(a, "deckUsedInBattlegroundsPosition");
            return Answer();
        }

        /// <summary>The opponent is the other user with a deck whose mmr is nearest the player's,
        /// within matchMmrRange; none (or no deck of one's own) answers returnedOk false.</summary>
        static object DoBattle(Dictionary<string, object> a, Dictionary<string, object> p)
        {
            Dictionary<string, object> lAnswer = Answer("hasEnoughEnergy", false, "returnedOk", false, "myDeck", "",
                "opponentDeck", "", "opponentId", "", "randomString", "", "player1", Backend.Me["_id"],
                "playerNickname", Str(p, "nickname"), "opponentNickname", "", "idBattle", "", "energyToSubstract", 0);
            int lCost = RuleInt("energy.pvpCost");
            Regenerate(p);
            if (Int(p, "energy") < lCost)
            {
                return lAnswer;
            }
            lAnswer["hasEnoughEnergy"] = true;
            int lMmr = Int(p, "mmr");
            Dictionary<string, object> lOpponent = Backend.Users
                .Where(u => u != Backend.Me && BattleDeck(Backend.Profile(u)) != string.Empty)
                .Where(u => Math.Abs(Int(Backend.Profile(u), "mmr") - lMmr) <= RuleInt("matchMmrRange"))
                .OrderBy(u => Math.Abs(Int(Backend.Profile(u), "mmr") - lMmr)).ThenBy(u => Backend.Rng.Next())
                .FirstOrDefault();
            if (lOpponent == null || BattleDeck(p) == string.Empty)
            {
                return lAnswer;
            }
            Add(p, "energy", -lCost);
            string lId = "battle" + (++Backend.LastId);
            sBattles[lId] = new[] { (string)Backend.Me["_id"], (string)lOpponent["_id"] };
            lAnswer["returnedOk"] = true;
            lAnswer["myDeck"] = BattleDeck(p);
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
        static object FinishBattle(Dictionary<string, object> a, Dictionary<string, object> p)
        {
            string lId = Str(a, "idBattle");
            if (!sBattles.TryGetValue(lId, out string[] lBattle) || lBattle[0] != (string)Backend.Me["_id"])
            {
                return Fail("Unknown battle " + lId);
            }
            sBattles.Remove(lId);
            bool lDraw = Str(a, "IsADraw").ToLowerInvariant() == "true";
            bool lWon = !lDraw && (Int(a, "Winner") == 1) == (Str(a, "player1") == lBattle[0]);
            Dictionary<string, object> lWin = (Dictionary<string, object>)Rule("rewards.battleWin");
            if (lWon)
            {
                Add(p, "gold", Int(lWin, "gold"));
                Add(p, "xp", Int(lWin, "xp"));
                Add(p, "mmr", Int(lWin, "mmr"));
                Add(p, "todayWins", 1);
            }
            else if (!lDraw)
            {
                p["mmr"] = Math.Max(0, Int(p, "mmr") - RuleInt("rewards.battleLoss.mmr"));
            }
            return Answer("won", lWon, "gold", lWon ? Int(lWin, "gold") : 0, "xp", lWon ? Int(lWin, "xp") : 0,
                "mmr", Int(p, "mmr"), "todayWins", Int(p, "todayWins"));
        }

        /// <summary>The energy is the quest's (quests.&lt;number&gt;&lt;Faction&gt;.energy); the decks
        /// come back as sent.</summary>
        static object DoCampaignBattle(Dictionary<string, object> a, Dictionary<string, object> p)
        {
            string lQuest = Str(a, "questNumber") + Str(a, "questFaction");
            if (!(Rule("quests." + lQuest) is Dictionary<string, object> lRules))
            {
                return Fail("Unknown quest " + lQuest);
            }
            int lCost = Int(lRules, "energy");
            Regenerate(p);
            if (Int(p, "energy") < lCost)
            {
                return Answer("hasEnoughEnergy", false, "playerDeck", "", "opponentDeck", "", "randomString", "", "energyToSubstract", 0);
            }
            Add(p, "energy", -lCost);
            sQuestBattles[(string)Backend.Me["_id"]] = lQuest;
            return Answer("hasEnoughEnergy", true, "playerDeck", Str(a, "playerDeck"), "opponentDeck", Str(a, "opponentDeck"),
                "randomString", RandomString(), "energyToSubstract", lCost);
        }

        /// <summary>Only after that quest's docampaignbattle: records the quest as done, grants its
        /// reward and answers the next quest number (the last quest stays last).</summary>
        static object FinishBattleCampaign(Dictionary<string, object> a, Dictionary<string, object> p)
        {
            string lFaction = Str(a, "Faction");
            int lNumber = Int(a, "QuestNumber");
            string lMe = (string)Backend.Me["_id"];
            if (!sQuestBattles.TryGetValue(lMe, out string lQuest) || lQuest != lNumber + lFaction)
            {
                return Fail("No battle of quest " + lNumber + lFaction + " to finish");
            }
            sQuestBattles.Remove(lMe);
            p["questProgression" + lFaction] = Math.Max(Int(p, "questProgression" + lFaction), lNumber);
            Dictionary<string, object> lAnswer = Reward(p, Rule("quests." + lQuest + ".reward"));
            lAnswer["questFaction"] = lFaction;
            lAnswer["questNumber"] = NextQuest(p, lFaction);
            return lAnswer;
        }

        static object ClaimPvpRewards(Dictionary<string, object> a, Dictionary<string, object> p)
        {
            if (Str(p, "todayClaimedReward").ToLowerInvariant() == "true")
            {
                return Fail("Today's pvp reward is already claimed");
            }
            if (Int(p, "todayWins") < RuleInt("rewards.pvpDaily.winsNeeded"))
            {
                return Fail("Not enough wins today");
            }
            p["todayClaimedReward"] = true;
            return Reward(p, Rule("rewards.pvpDaily.reward"));
        }

        static object EndTutorial(Dictionary<string, object> a, Dictionary<string, object> p)
        {
            if (Str(p, "hasEndedTutorial").ToLowerInvariant() != "true")
            {
                p["hasEndedTutorial"] = true;
                Reward(p, Rule("rewards.tutorial"));
            }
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
            object lValue = Backend.Rules;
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
            return string.Concat(Enumerable.Range(0, RuleInt("randomNumbers")).Select(i => Backend.Rng.Next(0, 10000) + "-"));
        }

        #endregion
    }
}
