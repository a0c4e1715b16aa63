/*
 * Builds the main scene's object tree in code and wires the references and click routes its
 * scripts read. Build makes the root, then registers the scene's single controllers with Share
 * into sShared. It hand-wires the parts that do not follow the naming rule, then calls Fill on
 * every shared game component. Fill walks public fields and creates child objects through Made and
 * Make; Make fills each new game component in turn, so the fill runs depth first. Order matters:
 * sShared and sCardManager must be set before any Fill or Card call, because Fill reuses shared
 * components and cards route clicks to the card manager. Build ends by hiding the screens and
 * parts that start closed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Builds the game's scenes in code, as the editor's scene files would hold them: the objects, the
/// shared references, list sizes, object names and click targets the scripts expect. Most of it is
/// generic: Fill gives every unset public field of a game component its own child object named
/// after the field (without its `m`); the lines below only say what differs from that rule.
/// </summary>
public static class MainScene
{
    // Object names that are not the field's name without `m` ("Type.mField" first, then "mField").
    private static readonly Dictionary<string, string> sNames = new Dictionary<string, string>
    {
        ["mGoBattlegrounds"] = "GoBattlegroundsFromLobby", ["mGoDeckCreation"] = "GoDeckCreationFromLobby",
        ["C_LobbyController.mGoShop"] = "GoShopFromLobby", ["mGoCampaign"] = "GoCampaignFromLobby",
        ["mBoosterExpertAlenia"] = "BoosterAlenia", ["mBoosterExpertMirya"] = "BoosterMirya",
        ["mBoosterExpertKaar"] = "BoosterKaar", ["mToBoosterOpening"] = "ToOpenBoosters",
        ["mGoHome"] = "ToMainMenu", ["C_OpenBoostersController.mGoShop"] = "ToShop", ["mOpenBooster"] = "BoosterToOpen",
        ["mStartQuestButton"] = "StartQuest", ["mCancelQuestButton"] = "CancelQuest",
        ["C_DeckChoosingController.mOkButton"] = "OkButtonDeckChoosing", ["mGoBackButton"] = "BackButton",
        ["mDeleteButton"] = "DeleteButtonDeckChoosing", ["mDeckMiniatureList"] = "DeckMiniature",
        ["mCardsToShow"] = "ShowCard", ["mDeckList"] = "CardDeck", ["mSaveButton"] = "Save", ["mCaptain"] = "CardCaptain",
        ["mCollectionList"] = "CardCollection", ["mSearchFilters"] = "Filter", ["mBackButton"] = "PreviousPage",
        ["mForwardButton"] = "NextPage", ["C_CardsSelectorManager.mCancelButton"] = "Cancel",
        ["mOkButton"] = "OkButtonPopup", ["C_PopupWindowShopConfirmation.mOkButton"] = "BuyWithGoldPopup",
        ["mOkButtonEssences"] = "BuyWithEssencesPopup", ["C_PopupWindowShopConfirmation.mCancelButton"] = "CancelButtonPopupShop",
        ["C_PopupWindowBuyEssences.mOkButton"] = "GoldenChest", ["C_PopupWindowBuyEssences.mCancelButton"] = "CancelButtonBuyEssences",
        ["mCreatureTutorial"] = "TutorialCreature", ["mSpellTutorial"] = "TutorialSpell", ["mCaptainTutorial"] = "TutorialCaptain",
    };
    // Click methods other than "Clicked", by field.
    private static readonly Dictionary<string, string> sMethods = new Dictionary<string, string>
    {
        ["mLoginButton"] = "ClickedLogin", ["mRegisterButton"] = "ClickedRegister",
        ["mVolumeOn"] = "PressedMusic", ["mVolumeOff"] = "PressedMusic",
    };
    // List sizes other than 10, and lists whose names count from 1.
    private static readonly Dictionary<string, int> sCounts = new Dictionary<string, int>
    {
        ["mCaptainChoosing"] = 6, ["mCaptainsAbilities"] = 6, ["mCaptainsRequirements"] = 6,
        ["mCollectionList"] = 8, ["mCardQuantitiesTextMeshes"] = 8, ["mSearchFilters"] = 11,
    };
    /// <summary>
    /// Card graphic types. Make gives each one a collider and a tk2dUIItem, and Fill never reuses a
    /// shared instance of these types, so every such field gets its own card.
    /// </summary>
    private static readonly Type[] sGraphics = { typeof(C_CardGraphic), typeof(C_MiniCardGraphic), typeof(C_MiniDeckGraphic) };
    /// <summary>
    /// Library types Made may create besides the game's own types; a field of any other type, such
    /// as Camera, is left null by Made.
    /// </summary>
    private static readonly Type[] sMade = { typeof(tk2dSprite), typeof(tk2dTextMesh), typeof(tk2dClippedSprite), typeof(tk2dUIItem),
        typeof(tk2dUITextInput), typeof(tk2dUIScrollableArea), typeof(tk2dSpriteAnimator), typeof(AudioSource) };

    /// <summary>
    /// Every component registered by Share. Fill hands these out to fields of exactly the same
    /// type, and Find&lt;T&gt; searches them. Build clears the list first.
    /// </summary>
    private static readonly List<Component> sShared = new List<Component>();
    /// <summary>
    /// Click target for battle cards in Card and Made; it is set near the start of Build, before
    /// any card exists.
    /// </summary>
    private static GameObject sCardManager;

    /// <summary>The main scene; call inside Engine.LoadScene. Returns its root, MainGame.</summary>
    public static GameObject Build()
    {
        // Without this, Fill and Find could hand out components left over from an earlier Build.
        sShared.Clear();
        GameObject lRoot = Obj("MainGame", null);
        Share(lRoot, typeof(C_MainGameController), typeof(C_GraphicCollectionManager));
        sCardManager = Share(Obj("CardManager", lRoot), typeof(C_CardManager)).gameObject;
        Share(Obj("GameBoard", lRoot), typeof(C_GameBoardController));
        GameObject lCamera = Obj("MainCamera", lRoot);
        // Camera.main finds cameras by this tag.
        lCamera.tag = "MainCamera";
        lCamera.transform.position = new Vector3(0, 0, -20);
        Share(lCamera, typeof(Camera), typeof(tk2dCamera));
        Share(Obj("Audio", lRoot), typeof(C_AudioController));
        Share(Obj("ScreenFader", lRoot), typeof(Renderer), typeof(C_ScreenFader));
        Share(Obj("UpperBar", lRoot), typeof(C_UpperBarManager));
        // The abilities box starts hidden.
        Share(Obj("AbilitiesBox", lRoot), typeof(C_AbilitiesShowBox)).gameObject.SetActive(false);

        C_LoginController lLogin = Share<C_LoginController>(Obj("Login", lRoot));
        C_ClientLogicAdvanced lClient = Share<C_ClientLogicAdvanced>(Obj("ClientLogic", lLogin.gameObject));
        // Pairs of row object field and input field, read two at a time. For i = 0 the row
        // "NameTextInput" goes into mNameTextInput, and its child input "NameInput" goes into
        // mNameInput.
        string[] lRows = { "mNameTextInput", "mNameInput", "mEmailTextInput", "mEmailInput",
            "mPasswordTextInput", "mPasswordInput", "mConfirmTextInput", "mRepeatPasswordInput" };
        for (int i = 0; i < lRows.Length; i += 2)
        {
            GameObject lRow = Obj(lRows[i].Substring(1), lClient.gameObject);
            Set(lClient, lRows[i], lRow);
            Set(lClient, lRows[i + 1], Make(typeof(tk2dUITextInput), lRow, lRows[i + 1].Substring(1)));
        }
        // Only the email and password rows are visible at start.
        lClient.mNameTextInput.SetActive(false);
        lClient.mConfirmTextInput.SetActive(false);
        // The RememberMe button sends ClickedRememberMe to the client logic; its check sprite
        // starts hidden.
        tk2dUIItem lRemember = Item(lClient.gameObject, "RememberMe", lClient.gameObject, "ClickedRememberMe");
        lClient.mRememberMe = (tk2dSprite)Make(typeof(tk2dSprite), lRemember.gameObject, "RememberMeCheck");
        lClient.mRememberMe.gameObject.SetActive(false);

        C_LobbyController lLobby = Share<C_LobbyController>(Obj("Lobby", lRoot));
        // Each scrollable area sits under its own panel, and Make gives it a Content child.
        lLobby.mNewsArea = (tk2dUIScrollableArea)Make(typeof(tk2dUIScrollableArea), Obj("NewsPanel", lLobby.gameObject), "NewsArea");
        lLobby.mAccountWarningsArea = (tk2dUIScrollableArea)Make(typeof(tk2dUIScrollableArea), Obj("WarningsPanel", lLobby.gameObject), "WarningsArea");
        lLobby.mChat = Obj("Chat", lLobby.gameObject);
        lLobby.mChatInput = (tk2dUITextInput)Make(typeof(tk2dUITextInput), lLobby.mChat, "ChatInput");
        lLobby.mChatText = (tk2dTextMesh)Make(typeof(tk2dTextMesh), lLobby.mChat, "ChatText");
        lLobby.mChat.SetActive(false);
        // Buttons with no matching field, all sending Clicked to the lobby.
        Items(lLobby, "GoToOpenBoostersFromLobby");

        C_CampaignController lCampaign = Share<C_CampaignController>(Obj("Campaign", lRoot));
        C_QuestOverviewManager lOverview = Share<C_QuestOverviewManager>(Obj("QuestOverview", lCampaign.gameObject));
        // Share returns the shop controller, so its two extra buttons are added to its object.
        Items(Share(Obj("Shop", lRoot), typeof(C_ShopController)), "BoosterAdvanced", "ToBuyEssences");
        Share(Obj("OpenBoosters", lRoot), typeof(C_OpenBoostersController));
        C_BattlegroundMenuController lMenu = Share<C_BattlegroundMenuController>(Obj("BattlegroundMenu", lRoot));
        Items(lMenu, "GoToMainMenu", "PlayAGame", "GoToSelectDeck");
        Share(Obj("DeckChoosing", lRoot), typeof(C_DeckChoosingController));
        Share(Obj("DeckCreation", lRoot), typeof(C_DeckCreationController));
        Share(Obj("CardsSelector", lRoot), typeof(C_CardsSelectorManager));

        // The combat module sits on the controller's object, the animator (shared) on a child.
        C_BattlegroundController lBattle = Share<C_BattlegroundController>(Obj("Battleground", lRoot));
        // Shared, so any field of type C_CombatModule gets this one instead of a new child.
        Share(lBattle.gameObject, typeof(C_CombatModule));
        C_GameAnimator lAnimator = Share<C_GameAnimator>(Obj("Board", lBattle.gameObject));
        // Pairs of object name and field suffix. "Player"/"Hero" fills mGraphicCardHandHero with
        // Board/Player/Hand/HandCard0 to HandCard9, plus the field, discard and captain cards.
        string[] lSides = { "Player", "Hero", "Opponent", "Villain" };
        for (int i = 0; i < lSides.Length; i += 2)
        {
            GameObject lSide = Obj(lSides[i], lAnimator.gameObject);
            Set(lAnimator, "mGraphicCardHand" + lSides[i + 1], Cards(Obj("Hand", lSide), "HandCard"));
            Set(lAnimator, "mGraphicCardBattleground" + lSides[i + 1], Cards(Obj("Field", lSide), "FieldCard"));
            Set(lAnimator, "mGraphicCardDiscard" + lSides[i + 1], Card(Obj("Discard", lSide), "DiscardCard"));
            Set(lAnimator, "mCaptainCard" + lSides[i + 1], Card(Obj("Captain", lSide), "CaptainCard"));
        }
        lAnimator.mCombatArrowLogic = (C_CombatArrowLogic)Make(typeof(C_CombatArrowLogic), lAnimator.gameObject, "TurnArrow");
        // ItemOn adds a collider and an item to the arrow, whose clicks go to the Battleground
        // object.
        Route(ItemOn(lAnimator.mCombatArrowLogic.gameObject), lBattle.gameObject, "Clicked");
        lAnimator.mAnimator = (tk2dSpriteAnimator)Make(typeof(tk2dSpriteAnimator), lAnimator.gameObject, "Animator");
        // The clip names the animator's library holds.
        lAnimator.mAnimator.Library = new tk2dSpriteAnimation("Attack", "Stun", "Heal", "Aim", "GiveAttackAllies",
            "GiveAttackRandomAlly", "Poison", "Regenerate", "Protect", "Berserk", "GiveHealthAlly", "DmgEnemy", "ReduceAtkEnemy", "Resurrect");

        C_TutorialManager lTutorial = Share<C_TutorialManager>(Obj("Tutorial", lRoot));
        GameObject lPopups = Obj("Popups", lRoot);
        foreach (Type lType in new[] { typeof(C_PopupWindowRewardsQuest), typeof(C_PopupWindowShopConfirmation), typeof(C_PopupWindowLevelUp),
            typeof(C_PopupWindowLoginEveryday), typeof(C_PopupWindowBuyEssences), typeof(C_PopupWindowCredits) })
        {
            // The object is named after the type with the prefix shortened, so
            // C_PopupWindowLevelUp becomes "PopupLevelUp".
            Share(Obj(lType.Name.Replace("C_PopupWindow", "Popup"), lPopups), lType);
        }
        // The chest buttons send Clicked to the essences popup.
        Items(Find<C_PopupWindowBuyEssences>(), "SilverChest", "BronzeChest", "OakChest", "LittleIronChest");
        Find<C_PopupWindowCredits>().gameObject.SetActive(false);

        // Prefabs: inactive templates that Instantiate copies.
        GameObject lTemplates = Obj("Templates", lRoot);
        // Each template is a layout with one text child per name; it ends under the inactive
        // Templates object.
        lLobby.mPrefabNews = Template(lTemplates, "NewsTemplate", "NewsText", "NewsTitle");
        lLobby.mPrefabWarnings = Template(lTemplates, "WarningTemplate", "WarningText", "WarningTitle");
        // The warning template gets its own button, which sends Clicked to the lobby.
        Item(lLobby.mPrefabWarnings.gameObject, "WarningButton", lLobby.gameObject, "Clicked");
        Make(typeof(tk2dSprite), lLobby.mPrefabWarnings.gameObject, "WarningSprite");
        lMenu.mPrefabPlayerLadder = Template(lTemplates, "LadderTemplate", "PlayerPoints", "PlayerName", "PlayerPosition", "PlayerLevel");
        // With their parent inactive, the templates fail Host's activeInHierarchy test, so they
        // are neither listed nor clickable.
        lTemplates.SetActive(false);

        // Sprite collections (names the scripts set by collection).
        C_GraphicCollectionManager lGraphics = lRoot.GetComponent<C_GraphicCollectionManager>();
        // Sprite names are split on single spaces.
        lGraphics.mCaptainSpriteCollection = Collection(lRoot, "CaptainSprites", "Tyedan Vesth Injros Nuala Torgund Dagaar");
        lGraphics.mShopSpriteCollection = Collection(lRoot, "ShopSprites", "NovicePack AdvancedPack ExpertPack AleniaPack MiryaPack KaarPack");
        lGraphics.mQuestRewardsCollection = Collection(lRoot, "QuestRewardSprites", "QuestRewardEssences QuestGoldReward ExpReward");
        lGraphics.mCardsCollectionAlenia = Collection(lRoot, "AleniaSprites", "AleniaWolf GiantWasp ElvishMage AleniaDragon Ent ElvishDruid "
            + "VelGuardian WanderingSoul ElvishArcher VelArcher DragonTamer FireOfAlenia CircleOfLife PoisonMind Entangle");
        lGraphics.mCardsCollectionMirya = Collection(lRoot, "MiryaSprites", "SoldierOfTheWatch Shieldbearer MiryaKnight Servant Riflewoman "
            + "Thief SnakeCharmer Lion Griffin Exiled Counselor Recruiter WarCry HealingSong");
        lGraphics.mCardsCollectionKaar = Collection(lRoot, "KaarSprites", "Sharpshooter Berserker DwarvenSoldier DwarvenMSoldier DwarvenWarrior "
            + "DwarvenMerchant Miner Chef LegendaryGolem MechanicalRat Golem DwarvenMecanic DwarvenRelics SpikeTrap FireCatapult FireCatauplt PlaceHolder");

        // Everything else: own children, filled depth first (the overview before the campaign that shares its buttons).
        Fill(lOverview);
        lCampaign.mStartButton = lOverview.mStartQuestButton;
        lCampaign.mCancelButton = lOverview.mCancelQuestButton;
        Route(lOverview.mStartQuestButton, lCampaign.gameObject, "Clicked");
        Route(lOverview.mCancelQuestButton, lCampaign.gameObject, "Clicked");
        // Only the game's own components are filled (not Camera, tk2dCamera or Renderer), in the
        // order they were shared. The overview comes up again here, but its fields are already
        // set.
        foreach (Component lComponent in sShared.FindAll(c => c.GetType().Assembly == typeof(C_CardGraphic).Assembly))
        {
            Fill(lComponent);
        }
        // Clicks on the return button send nothing, since a null target clears the method name.
        Route(lAnimator.mReturnToGame, null, null);
        // The credits text can only be set after Fill has made mWindowText.
        Find<C_PopupWindowCredits>().mWindowText.text = "Credits";
        // Only the volume-on button shows at start.
        Find<C_AudioController>().mVolumeOff.gameObject.SetActive(false);
        C_OpenBoostersController lBoosters = Find<C_OpenBoostersController>();
        foreach (FieldInfo lField in typeof(C_OpenBoostersController).GetFields())
        {
            // Every buy circle except the novice booster's starts hidden; each matching field must
            // hold a Component.
            if (lField.Name.EndsWith("BuyCircle") && lField.Name != "mBoosterNoviceBuyCircle")
            {
                ((Component)lField.GetValue(lBoosters)).gameObject.SetActive(false);
            }
        }
        // The tutorial's children start hidden.
        for (int i = 0; i < lTutorial.transform.childCount; i++)
        {
            lTutorial.transform.GetChild(i).gameObject.SetActive(false);
        }
        // These screens start hidden; the others, such as Login, stay active. Transform.Find looks
        // among the root's direct children here.
        foreach (string lScreen in new[] { "Lobby", "Campaign", "DeckCreation", "BattlegroundMenu", "CardsSelector", "Tutorial" })
        {
            lRoot.transform.Find(lScreen).gameObject.SetActive(false);
        }
        return lRoot;
    }

    /// <summary>The legacy server's or client's scene: one object with its logic and a NetworkView.</summary>
    public static GameObject BuildLegacy(bool aServer)
    {
        // The legacy scene is a single object with no Fill and no shared components.
        return new GameObject(aServer ? "Server" : "Client", aServer ? typeof(C_ServerNetworkLogic) : typeof(C_ClientLogic), typeof(NetworkView));
    }

    /// <summary>
    /// Gives every unset public reference field of a game component what the scripts expect: a
    /// shared component of that type if the scene has one (controllers, the animator...), else a
    /// new child named after the field holding a new component (filled in turn if it is a game
    /// type); a list gets its count of such children; an item's clicks go to the owner's Clicked.
    /// </summary>
    public static void Fill(Component aOwner)
    {
        // Public instance fields only, inherited ones included; private fields are never touched.
        foreach (FieldInfo lField in aOwner.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
        {
            Type lType = lField.FieldType;
            object lValue = lField.GetValue(aOwner);
            // A list that is null or empty is replaced; a list that already has entries is left as
            // it is.
            if (lType.IsGenericType && lType.GetGenericTypeDefinition() == typeof(List<>) && (lValue == null || ((IList)lValue).Count == 0))
            {
                IList lList = (IList)Activator.CreateInstance(lType);
                // Count from sCounts, else 10. Only mDeckMiniatureList starts numbering at 1:
                // mCollectionList gives CardCollection0 to CardCollection7, and mDeckMiniatureList
                // gives DeckMiniature1 to DeckMiniature10.
                int lCount = sCounts.TryGetValue(lField.Name, out int n) ? n : 10, lFirst = lField.Name == "mDeckMiniatureList" ? 1 : 0;
                for (int i = 0; i < lCount; i++)
                {
                    lList.Add(Made(aOwner, lField, lType.GetGenericArguments()[0], Name(aOwner, lField) + (i + lFirst)));
                }
                lField.SetValue(aOwner, lList);
            }
            else if (lValue == null && lType == typeof(GameObject))
            {
                // A plain GameObject field gets an empty child named after the field.
                lField.SetValue(aOwner, Obj(Name(aOwner, lField), aOwner.gameObject));
            }
            else if (lValue == null && typeof(Component).IsAssignableFrom(lType))
            {
                // The shared lookup needs the exact type, so a subclass of the field's type is not
                // reused.
                Component lShared = sShared.Find(c => c.GetType() == lType);
                // A shared component is reused unless its type is a card graphic. A C_GameAnimator
                // field on any component gets the Board animator, but a C_CardGraphic field always
                // gets a new card.
                lField.SetValue(aOwner, lShared != null && Array.IndexOf(sGraphics, lType) < 0 ? lShared : Made(aOwner, lField, lType, Name(aOwner, lField)));
            }
        }
    }

    private static Component Made(Component aOwner, FieldInfo aField, Type aType, string aName)
    {
        // Any other type gives null, so that field or list entry stays empty.
        if (Array.IndexOf(sMade, aType) < 0 && aType.Assembly != typeof(C_CardGraphic).Assembly)
        {
            return null;
        }
        Component lMade = Make(aType, aOwner.gameObject, aName);
        if (lMade is tk2dUIItem lItem)
        {
            // The click method comes from sMethods, else Clicked. The route is kept only if the
            // owner has a method of that name, public or not, so mVolumeOn on the audio controller
            // sends PressedMusic.
            string lMethod = sMethods.TryGetValue(aField.Name, out string m) ? m : "Clicked";
            Route(lItem, HasMethod(aOwner, lMethod) ? aOwner.gameObject : null, lMethod);
        }
        else if (lMade is C_CardGraphic || lMade is C_MiniCardGraphic)
        {
            // Cards go to the card manager, except the selector's own and the ones only shown.
            bool lShown = aOwner is C_DeckChoosingController || aOwner is C_TutorialManager || aField.Name == "mPausedCard";
            // Make already gave the card an item; this replaces its route. Selector cards go to
            // the selector, display-only cards go nowhere, and the rest go to the card manager.
            // Mini deck graphics are not handled here and keep the route to themselves that Make
            // set.
            GameObject lTarget = aOwner is C_CardsSelectorManager ? aOwner.gameObject : lShown ? null : sCardManager;
            Route(lMade.GetComponent<tk2dUIItem>(), lTarget, "Clicked");
        }
        return lMade;
    }

    /// <summary>A new child object holding a new component (with its own item and collider for a card graphic).</summary>
    public static Component Make(Type aType, GameObject aParent, string aName)
    {
        GameObject lObject = Obj(aName, aParent);
        Component lMade = lObject.AddComponent(aType);
        // For a tk2dUIItem, ItemOn finds the item just added and only adds the collider.
        if (Array.IndexOf(sGraphics, aType) >= 0 || aType == typeof(tk2dUIItem))
        {
            tk2dUIItem lItem = ItemOn(lObject);
            if (aType == typeof(C_MiniDeckGraphic))
            {
                // A mini deck graphic's clicks go to its own object.
                Route(lItem, lObject, "Clicked");
            }
        }
        if (lMade is tk2dUIScrollableArea lArea)
        {
            // The content container is a new child named Content.
            lArea.contentContainer = Obj("Content", lObject);
        }
        if (aType.Assembly == typeof(C_CardGraphic).Assembly)
        {
            // Game types are filled at once, which makes Fill recurse through Made and Make, depth
            // first.
            Fill(lMade);
        }
        return lMade;
    }

    private static tk2dUIItem ItemOn(GameObject aObject)
    {
        // Safe to call twice: neither a second collider nor a second item is added.
        if (aObject.GetComponent<Collider>() == null)
        {
            aObject.AddComponent<Collider>();
        }
        return aObject.GetComponent<tk2dUIItem>() ?? aObject.AddComponent<tk2dUIItem>();
    }

    private static tk2dUIItem Item(GameObject aParent, string aName, GameObject aTarget, string aMethod)
    {
        tk2dUIItem lItem = ItemOn(Obj(aName, aParent));
        Route(lItem, aTarget, aMethod);
        return lItem;
    }

    /// <summary>Buttons with no field, sending Clicked to aOwner.</summary>
    private static void Items(Component aOwner, params string[] aNames)
    {
        foreach (string lName in aNames)
        {
            Item(aOwner.gameObject, lName, aOwner.gameObject, "Clicked");
        }
    }

    private static void Route(tk2dUIItem aItem, GameObject aTarget, string aMethod)
    {
        aItem.sendMessageTarget = aTarget;
        // A null target also clears the method name, so such an item sends no click.
        aItem.SendMessageOnClickMethodName = aTarget == null ? string.Empty : aMethod;
    }

    private static bool HasMethod(Component aOwner, string aMethod)
    {
        // Matches by name only, any parameters, public or not.
        return Array.Exists(aOwner.GetType().GetMethods(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance), m => m.Name == aMethod);
    }

    private static List<C_CardGraphic> Cards(GameObject aParent, string aName)
    {
        List<C_CardGraphic> lCards = new List<C_CardGraphic>();
        // Always ten cards, named aName0 to aName9.
        for (int i = 0; i < 10; i++)
        {
            lCards.Add(Card(aParent, aName + i));
        }
        return lCards;
    }

    /// <summary>A battle card whose clicks go to the card manager.</summary>
    private static C_CardGraphic Card(GameObject aParent, string aName)
    {
        C_CardGraphic lCard = (C_CardGraphic)Make(typeof(C_CardGraphic), aParent, aName);
        // Replaces the route Make gave the card; sCardManager must already be set.
        Route(lCard.GetComponent<tk2dUIItem>(), sCardManager, "Clicked");
        return lCard;
    }

    private static tk2dUILayout Template(GameObject aParent, string aName, params string[] aTexts)
    {
        // The layout goes on a new child of aParent, with one text mesh child per name.
        tk2dUILayout lLayout = Obj(aName, aParent).AddComponent<tk2dUILayout>();
        foreach (string lText in aTexts)
        {
            Make(typeof(tk2dTextMesh), lLayout.gameObject, lText);
        }
        return lLayout;
    }

    private static tk2dSpriteCollectionData Collection(GameObject aParent, string aName, string aSprites)
    {
        tk2dSpriteCollectionData lCollection = Obj(aName, aParent).AddComponent<tk2dSpriteCollectionData>();
        lCollection.AddSprites(aSprites.Split(' '));
        return lCollection;
    }

    private static string Name(Component aOwner, FieldInfo aField)
    {
        // Lookup order: runtime type plus field, then declaring type plus field, then field alone,
        // else the field name without its first character. mGoShop gives "ToShop" on the open
        // boosters controller and "GoShopFromLobby" on the lobby; an unmapped mStartButton gives
        // "StartButton".
        return sNames.TryGetValue(aOwner.GetType().Name + "." + aField.Name, out string lName)
            || sNames.TryGetValue(aField.DeclaringType.Name + "." + aField.Name, out lName)
            || sNames.TryGetValue(aField.Name, out lName) ? lName : aField.Name.Substring(1);
    }

    private static void Set(object aOwner, string aField, object aValue)
    {
        // A field name that does not exist makes GetField return null, and this call then throws.
        aOwner.GetType().GetField(aField).SetValue(aOwner, aValue);
    }

    private static GameObject Obj(string aName, GameObject aParent)
    {
        GameObject lObject = new GameObject(aName);
        if (aParent != null)
        {
            // worldPositionStays false keeps the child's local position, rotation and scale at
            // their defaults under the parent.
            lObject.transform.SetParent(aParent.transform, false);
        }
        return lObject;
    }

    private static Component Share(GameObject aObject, params Type[] aTypes)
    {
        Component lLast = null;
        foreach (Type lType in aTypes)
        {
            // Each type is added and registered in turn, and the last one is returned.
            // Share(lRoot, C_MainGameController, C_GraphicCollectionManager) returns the graphic
            // manager.
            sShared.Add(lLast = aObject.AddComponent(lType));
        }
        return lLast;
    }

    private static T Share<T>(GameObject aObject) where T : Component
    {
        return (T)Share(aObject, typeof(T));
    }

    private static T Find<T>() where T : Component
    {
        // Unlike Fill's exact-type lookup, this takes the first shared component that is a T or a
        // subclass of it.
        return (T)sShared.Find(c => c is T);
    }
}
