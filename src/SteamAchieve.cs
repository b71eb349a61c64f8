/*
 * Reports game progress to Steam achievements. checkAll runs the card, hero, game and mission
 * checks; each reads saved progress, compares it with fixed thresholds and calls unlockAchieve
 * with an achievement name. unlockAchieve talks to Steam only when SteamManager is initialized,
 * and it sets an achievement only if Steam reports it still locked, so the checks can run again
 * without repeated writes. The checks share no state.
 */
using UnityEngine;
using LitJson;
using Steamworks;

public class SteamAchieve{

    public static void checkAll()
    {
        // Each check reads saved data on its own, so any one of them can also be called alone.
        checkCards();
        checkHeros();
        checkGames();
        checkMissions();
    }

    /// <summary>
    /// Counts, for each card book, the entries without a true noget flag, and unlocks the book's
    /// achievement at 48 for normal and 33 for monk, mage and archer.
    /// </summary>
    public static void checkCards()
    {
        JsonData books = CM.getCardBooks();
        JsonData cards = books["normal"];

        int countGetNormal = 0;
        for(int i = 0; i < cards.Count; i++)
        {
            if (!cards[i].isTrue("noget"))
            {
                countGetNormal++;
            }
        }
        if (countGetNormal >= 48)
        {
            unlockAchieve("normal_cards");
        }
        // The monk book feeds the fighter_cards achievement.
        cards = books["monk"];
        int countGetFighter = 0;
        for (int i = 0; i < cards.Count; i++)
        {
            if (!cards[i].isTrue("noget"))
            {
                countGetFighter++;
            }
        }
        if (countGetFighter >= 33)
        {
            unlockAchieve("fighter_cards");
        }
        cards = books["mage"];
        int countGetMage = 0;
        for (int i = 0; i < cards.Count; i++)
        {
            if (!cards[i].isTrue("noget"))
            {
                countGetMage++;
            }
        }
        if (countGetMage >= 33)
        {
            unlockAchieve("mage_cards");
        }
        cards = books["archer"];
        int countGetArcher = 0;
        for (int i = 0; i < cards.Count; i++)
        {
            if (!cards[i].isTrue("noget"))
            {
                countGetArcher++;
            }
        }
        if (countGetArcher >= 33)
        {
            unlockAchieve("archer_cards");
        }

    }

    /// <summary>
    /// Maps skin slots to achievements: a true skinget entry gives the get_ achievement, and a
    /// skinrank of exactly 3 gives the max_ one. Monk checks slots 0, 1, 2, 4 and 5; mage checks 0
    /// to 4; archer checks 0, 1, 2, 3 and 5.
    /// </summary>
    public static void checkHeros()
    {
        JsonData option = DB.getOption();

        JsonData skinGet = option["skinget"];

        if (skinGet["monk"].isTrue(0))
        {
            unlockAchieve("get_monk");
        }
        if (skinGet["monk"].isTrue(1))
        {
            unlockAchieve("get_barserkar");
        }
        if (skinGet["monk"].isTrue(2))
        {
            unlockAchieve("get_sparta");
        }
        if (skinGet["monk"].isTrue(4))
        {
            unlockAchieve("get_pirate");
        }
        if (skinGet["monk"].isTrue(5))
        {
            unlockAchieve("get_monkey");
        }

        if (skinGet["mage"].isTrue(0))
        {
            unlockAchieve("get_mage");
        }
        if (skinGet["mage"].isTrue(1))
        {
            unlockAchieve("get_cleric");
        }
        if (skinGet["mage"].isTrue(2))
        {
            unlockAchieve("get_astrologian");
        }
        if (skinGet["mage"].isTrue(3))
        {
            unlockAchieve("get_gothic");
        }
        if (skinGet["mage"].isTrue(4))
        {
            unlockAchieve("get_fairy");
        }

        if (skinGet["archer"].isTrue(0))
        {
            unlockAchieve("get_ranger");
        }
        if (skinGet["archer"].isTrue(1))
        {
            unlockAchieve("get_darkelf");
        }
        if (skinGet["archer"].isTrue(2))
        {
            unlockAchieve("get_ninja");
        }
        if (skinGet["archer"].isTrue(3))
        {
            unlockAchieve("get_cowboy");
        }
        if (skinGet["archer"].isTrue(5))
        {
            unlockAchieve("get_gunner");
        }

        JsonData skinRank = option["skinrank"];
        // Only a rank equal to 3 counts; any other value leaves the max_ achievement locked.
        if (skinRank["monk"][0].ToInt() == 3)
        {
            unlockAchieve("max_monk");
        }
        if (skinRank["monk"][1].ToInt() == 3)
        {
            unlockAchieve("max_barserkar");
        }
        if (skinRank["monk"][2].ToInt() == 3)
        {
            unlockAchieve("max_sparta");
        }
        if (skinRank["monk"][4].ToInt() == 3)
        {
            unlockAchieve("max_pirate");
        }
        if (skinRank["monk"][5].ToInt() == 3)
        {
            unlockAchieve("max_monkey");
        }
        if (skinRank["mage"][0].ToInt() == 3)
        {
            unlockAchieve("max_mage");
        }
        if (skinRank["mage"][1].ToInt() == 3)
        {
            unlockAchieve("max_cleric");
        }
        if (skinRank["mage"][2].ToInt() == 3)
        {
            unlockAchieve("max_astrologian");
        }
        if (skinRank["mage"][3].ToInt() == 3)
        {
            unlockAchieve("max_gothic");
        }
        if (skinRank["mage"][4].ToInt() == 3)
        {
            unlockAchieve("max_fairy");
        }
        if (skinRank["archer"][0].ToInt() == 3)
        {
            unlockAchieve("max_ranger");
        }
        if (skinRank["archer"][1].ToInt() == 3)
        {
            unlockAchieve("max_darkelf");
        }
        if (skinRank["archer"][2].ToInt() == 3)
        {
            unlockAchieve("max_ninja");
        }
        if (skinRank["archer"][3].ToInt() == 3)
        {
            unlockAchieve("max_cowboy");
        }
        if (skinRank["archer"][5].ToInt() == 3)
        {
            unlockAchieve("max_gunner");
        }

        JsonData pets = option["petget"];
        // get_pets needs all eight listed pets at once.
        if (pets.isTrue("dog") && pets.isTrue("blackcat") && pets.isTrue("fox") && pets.isTrue("pangrin")
            && pets.isTrue("panda") && pets.isTrue("lion") && pets.isTrue("bear")
            && pets.isTrue("monkey"))
        {
            unlockAchieve("get_pets");
        }
    }

    /// <summary>
    /// Unlocks the mission achievement for each element whose stars count at index 1, the same
    /// value AchieveLayer shows, reaches 185.
    /// </summary>
    public static void checkMissions()
    {
        JsonData stars = DB.getOption()["stars"];
        if(stars["fire"][1].ToInt() >= 185)
        {
            unlockAchieve("missions_fire");
        }
        if (stars["water"][1].ToInt() >= 185)
        {
            unlockAchieve("missions_water");
        }
        if (stars["earth"][1].ToInt() >= 185)
        {
            unlockAchieve("missions_earth");
        }
    }

    public static void checkGames()
    {
        JsonData option = DB.getOption();
        // difficultunlock follows the saved flag of the same name.
        if (option.isTrue("difficultunlock"))
        {
            unlockAchieve("difficultunlock");
        }
        // safebox needs all four safeboxqty counts to be exactly 3.
        if (option["safeboxqty"]["normal"].ToInt() == 3 &&
            option["safeboxqty"]["monk"].ToInt() == 3 &&
            option["safeboxqty"]["mage"].ToInt() == 3 &&
            option["safeboxqty"]["archer"].ToInt() == 3)
        {
            unlockAchieve("safebox");
        }
        JsonData history = DB.getHistory ();
        int maxCards = 0;
        // These start values make both card-count achievements fail when no won run exists:
        // maxCards 0 is below 50, and minCards 99 is above 10.
        int minCards = 99;
        int countGold = 0;
        int countMonserKill = 0;
        int countBossKill = 0;
        
        bool nightmareFighter = false;
        bool nightmareMage = false;
        bool nightmareArcher = false;

        // An empty history skips the loop and leaves every total at its start value.
        if (history.ToJson().Length > 0 && history.Count > 0) {
            for (int i = 0; i < history.Count; i++)
            {
                // Card counts, best gold and difficulty come from won runs only; the kill totals
                // below add up every run.
                if (history[i].isTrue("isWin"))
                {
                    if (history[i]["cards"].Count < minCards)
                    {
                        minCards = history[i]["cards"].Count;
                    }
                    if (history[i]["cards"].Count > maxCards)
                    {
                        maxCards = history[i]["cards"].Count;
                    }
                    // Keeps the highest gold of any single won run rather than a sum, so
                    // clear_manygold needs 800 in one run.
                    if (history[i]["status"]["gold"].ToInt() > countGold)
                    {
                        countGold = history[i]["status"]["gold"].ToInt();
                    }
                    // A won run with difficult above 0 marks its class; the monk class feeds
                    // nightmare_fighter.
                    if (history[i]["status"]["difficult"].ToInt() > 0)
                    {
                        if (history[i]["status"]["class"].ToString() == "monk")
                        {
                            nightmareFighter = true;
                        }
                        if (history[i]["status"]["class"].ToString() == "mage")
                        {
                            nightmareMage = true;
                        }
                        if (history[i]["status"]["class"].ToString() == "archer")
                        {
                            nightmareArcher = true;
                        }
                    }
                }
                // Normal and elite kills share one total. Example: runs with 900 and 1100 such
                // kills reach 2000 and unlock total_monster.
                countMonserKill += history[i]["career"]["normalmonsterkill"].ToInt() + history[i]["career"]["elitemonsterkill"].ToInt();
                countBossKill += history[i]["career"]["bosskill"].ToInt();
            }
        }
        if (maxCards >= 50)
        {
            unlockAchieve("clear_manycard");
        }
        // Example: won runs with 12 and 8 cards give minCards 8, which unlocks clear_fewcard.
        if (minCards <= 10)
        {
            unlockAchieve("clear_fewcard");
        }
        if (countGold >= 800)
        {
            unlockAchieve("clear_manygold");
        }
        if (countMonserKill >= 2000)
        {
            unlockAchieve("total_monster");
        }
        if (countBossKill >= 100)
        {
            unlockAchieve("total_boss");
        }
        if (nightmareFighter)
        {
            unlockAchieve("nightmare_fighter");
        }
        if (nightmareMage)
        {
            unlockAchieve("nightmare_mage");
        }
        if (nightmareArcher)
        {
            unlockAchieve("nightmare_archer");
        }
    }

    /// <summary>
    /// Does nothing when Steam is not initialized. The out value of GetAchievement is read first,
    /// so achievements that are already unlocked skip SetAchievement and StoreStats, and each new
    /// unlock is stored at once.
    /// </summary>
    static void unlockAchieve(string name)
    {
        if (SteamManager.Initialized)
        {
            SteamUserStats.GetAchievement(name, out bool unlocked);
            if (!unlocked)
            {
                SteamUserStats.SetAchievement(name);
                SteamUserStats.StoreStats();
            }
        }

    }

}
