/*
 * Holds the shop catalogue as four lists (stadiums, balls, teams and trail effects), where each
 * product carries an id, a lock flag and a price. InitShopItems fills a fresh state by having each
 * per-kind Init method append hard-coded items. MigrateFromOldVersion then extends and reprices
 * those lists, and each of its steps first checks a marker (a missing id, a zero price or an empty
 * list), so running it again changes nothing. The overload that takes server item lists runs both,
 * then overlays server prices and unlocks the player's owned items. Unlock clears the lock of one
 * product, chosen by its type and Pr_ProductId.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using System;
using Polenter.Serialization;
using VolleyballChampionshipsMultiWebServiceProvider.Types;

[Serializable()]
public class VirtualShopState
{
    /// <summary>
    /// Only creates empty lists; nothing is in the catalogue until InitShopItems or a migration
    /// step adds it.
    /// </summary>
    public VirtualShopState()
    {
        Pr_Stadiums = new List<StadiumProduct>();
        Pr_Balls = new List<BallProduct>();
        Pr_Teams = new List<TeamProduct>();
        Pr_Effects = new List<EffectProduct>();

    }

    /// <summary>
    /// Public lists with setters, so the whole state can be stored and restored as a unit; a
    /// restored list replaces the one built here.
    /// </summary>
    public List<StadiumProduct> Pr_Stadiums { get; set; }
    public List<BallProduct> Pr_Balls { get; set; }
    public List<TeamProduct> Pr_Teams { get; set; }
    public List<EffectProduct> Pr_Effects { get; set; }

    /// <summary>
    /// Appends to the lists rather than replacing them, so it belongs on a fresh state: a second
    /// call would add every base id again, since these Init methods have no guard like the
    /// migrations.
    /// </summary>
    public void InitShopItems()
    {
        InitStadiums();
        InitTeams();
        InitBalls();
        InitEffects();
    }

    /// <summary>
    /// Builds the catalogue with InitShopItems and the later additions (MigrateFromOldVersion), then takes each catalogue item's price from the
    /// server's item of the same kind and id and unlocks every item the player owns. Server items
    /// the catalogue lacks are left out. Returns this state, so the caller can save it.
    /// </summary>
    public VirtualShopState InitShopItems(List<Item> vrpAllGameItems, List<Item> vrpPlayerItems)
    {
        // The base items must exist before MigrateFromOldVersion runs, because the ball and
        // stadium steps read the prices of balls 13 and 15 and stadium 7 straight from the
        // lookups; on empty lists those lookups return null.
        InitShopItems();
        MigrateFromOldVersion();

        // A null list counts as empty. Each server item sets the price of every catalogue item of
        // its category with an equal Pr_Id, so server ball 3 with a cost of 200 raises catalogue
        // ball 3 from 150 to 200; an id with no match changes nothing.
        foreach (Item vrlItem in vrpAllGameItems ?? new List<Item>())
        {
            // Server items without a Cost leave the catalogue price as set by the Init and
            // migration steps.
            if (vrlItem.Cost == null)
                continue;

            int vrlPrice = vrlItem.Cost.Quantity;
            // Categories other than these four are ignored; ToList is there to reach List.ForEach.
            switch (vrlItem.Category)
            {
                case ItemCategory.stadium: Pr_Stadiums.Where(x => x.Pr_Id == vrlItem.Id).ToList().ForEach(x => x.Pr_Price = vrlPrice); break;
                case ItemCategory.team: Pr_Teams.Where(x => x.Pr_Id == vrlItem.Id).ToList().ForEach(x => x.Pr_Price = vrlPrice); break;
                case ItemCategory.ball: Pr_Balls.Where(x => x.Pr_Id == vrlItem.Id).ToList().ForEach(x => x.Pr_Price = vrlPrice); break;
                case ItemCategory.effect: Pr_Effects.Where(x => x.Pr_Id == vrlItem.Id).ToList().ForEach(x => x.Pr_Price = vrlPrice); break;
            }
        }

        // This loop only ever unlocks. Items that start unlocked in the catalogue, such as ball 1
        // and stadiums 1 to 5, stay unlocked whether or not the player owns them.
        foreach (Item vrlItem in vrpPlayerItems ?? new List<Item>())
        {
            switch (vrlItem.Category)
            {
                case ItemCategory.stadium: Pr_Stadiums.Where(x => x.Pr_Id == vrlItem.Id).ToList().ForEach(x => x.Pr_IsLock = false); break;
                case ItemCategory.team: Pr_Teams.Where(x => x.Pr_Id == vrlItem.Id).ToList().ForEach(x => x.Pr_IsLock = false); break;
                case ItemCategory.ball: Pr_Balls.Where(x => x.Pr_Id == vrlItem.Id).ToList().ForEach(x => x.Pr_IsLock = false); break;
                case ItemCategory.effect: Pr_Effects.Where(x => x.Pr_Id == vrlItem.Id).ToList().ForEach(x => x.Pr_IsLock = false); break;
            }
        }

        // Returns the same instance it was called on, not a copy.
        return this;
    }

    /// <summary>
    /// Returns true when at least one of the four steps changed the lists.
    /// </summary>
    public Boolean MigrateFromOldVersion()
    {
        // Each step is stored in its own local before the results are combined, so all four always
        // run; putting the calls straight into the || chain would skip the later steps once one
        // returned true.
        Boolean ballsMigrated    = MigrateBallFromOldVersion();
        Boolean stadiumsMigrated = MigrateStadiumFromOldVersion();
        Boolean teamMigrated     = MigrateTeamFromOldVersion();
        Boolean effectMigrated   = MigrateEffectFromOldVersion();

        return ballsMigrated || stadiumsMigrated || teamMigrated || effectMigrated;
    }

    /// <summary>
    /// Balls 1 to 14, with only ball 1 unlocked. Balls 13 and 14 start at price 0, which is the
    /// marker MigrateBallFromOldVersion checks before repricing them.
    /// </summary>
    private void InitBalls()
    {
        BallProduct ball;

        ball = new BallProduct{Pr_Id = 1, Pr_IsLock = false, Pr_Price = 10, Pr_NameTag = "BALL1_NAME"};
        Pr_Balls.Add(ball);

        ball = new BallProduct{Pr_Id = 2, Pr_IsLock = true,  Pr_Price = 100, Pr_NameTag = "BALL2_NAME"};
        Pr_Balls.Add(ball);

        ball = new BallProduct{Pr_Id = 3, Pr_IsLock = true,  Pr_Price = 150, Pr_NameTag = "BALL3_NAME"};
        Pr_Balls.Add(ball);

        ball = new BallProduct{Pr_Id = 4, Pr_IsLock = true,  Pr_Price = 150, Pr_NameTag = "BALL4_NAME"};
        Pr_Balls.Add(ball);

        ball = new BallProduct{Pr_Id = 5, Pr_IsLock = true,  Pr_Price = 500, Pr_NameTag = "BALL5_NAME"};
        Pr_Balls.Add(ball);

        ball = new BallProduct{Pr_Id = 6, Pr_IsLock = true,  Pr_Price = 500, Pr_NameTag = "BALL6_NAME"};
        Pr_Balls.Add(ball);

        ball = new BallProduct{Pr_Id = 7, Pr_IsLock = true, Pr_Price = 550, Pr_NameTag = "BALL7_NAME"};
        Pr_Balls.Add(ball);

        ball = new BallProduct{Pr_Id = 8, Pr_IsLock = true, Pr_Price = 300, Pr_NameTag = "BALL8_NAME"};
        Pr_Balls.Add(ball);

        ball = new BallProduct{Pr_Id = 9, Pr_IsLock = true, Pr_Price = 350, Pr_NameTag = "BALL9_NAME"};
        Pr_Balls.Add(ball);

        ball = new BallProduct{Pr_Id = 10, Pr_IsLock = true, Pr_Price = 600, Pr_NameTag = "BALL10_NAME"};
        Pr_Balls.Add(ball);

        ball = new BallProduct{Pr_Id = 11, Pr_IsLock = true, Pr_Price = 750, Pr_NameTag = "BALL11_NAME"};
        Pr_Balls.Add(ball);

        ball = new BallProduct{Pr_Id = 12, Pr_IsLock = true, Pr_Price = 1200, Pr_NameTag = "BALL12_NAME"};
        Pr_Balls.Add(ball);

        ball = new BallProduct{Pr_Id = 13, Pr_IsLock = true, Pr_Price = 0, Pr_NameTag = "BALL13_NAME"};
        Pr_Balls.Add(ball);

        ball = new BallProduct{Pr_Id = 14, Pr_IsLock = true, Pr_Price = 0, Pr_NameTag = "BALL14_NAME"};
        Pr_Balls.Add(ball); 
    }

    /// <summary>
    /// Effects 0 to 5, with only effect 0 unlocked. MigrateEffectFromOldVersion also calls this
    /// when the list is empty, so after InitShopItems it finds six items and adds none.
    /// </summary>
    private void InitEffects()
    {
        EffectProduct effect;

        effect = new EffectProduct{Pr_Id = 0, Pr_IsLock = false, Pr_Price = -1, Pr_NameTag = "TRAIL_EFFECT_0_NAME"};
        Pr_Effects.Add(effect);

        effect = new EffectProduct{Pr_Id = 1, Pr_IsLock = true, Pr_Price = 1000, Pr_NameTag = "TRAIL_EFFECT_1_NAME"};
        Pr_Effects.Add(effect);

        effect = new EffectProduct{Pr_Id = 2, Pr_IsLock = true, Pr_Price = 1000, Pr_NameTag = "TRAIL_EFFECT_2_NAME"};
        Pr_Effects.Add(effect);

        effect = new EffectProduct{Pr_Id = 3, Pr_IsLock = true, Pr_Price = 1000, Pr_NameTag = "TRAIL_EFFECT_3_NAME"};
        Pr_Effects.Add(effect);

        effect = new EffectProduct{Pr_Id = 4, Pr_IsLock = true, Pr_Price = 0, Pr_NameTag = "TRAIL_EFFECT_4_NAME"};
        Pr_Effects.Add(effect);

        effect = new EffectProduct{Pr_Id = 5, Pr_IsLock = true, Pr_Price = 0, Pr_NameTag = "TRAIL_EFFECT_5_NAME"};
        Pr_Effects.Add(effect);
    }

    /// <summary>
    /// Teams 1 to 16, all locked, with no name tag. Each price is 100 plus a per-team offset: team
    /// 1 costs 100 + 50 = 150 and team 13 costs 100 + 150 = 250.
    /// </summary>
    private void InitTeams()
    {
        int normalpricemf = 100;
        int normalpricedf = 16;

        TeamProduct vrpTeam = null;

        vrpTeam = new TeamProduct{Pr_Id = 1, Pr_IsLock = true, Pr_Price = normalpricemf + 50};
        Pr_Teams.Add(vrpTeam);

        vrpTeam = new TeamProduct{Pr_Id = 2, Pr_IsLock = true, Pr_Price = normalpricemf + 80};
        Pr_Teams.Add(vrpTeam);

        vrpTeam = new TeamProduct{Pr_Id = 3, Pr_IsLock = true, Pr_Price = normalpricemf + 30};
        Pr_Teams.Add(vrpTeam);

        vrpTeam = new TeamProduct{Pr_Id = 4, Pr_IsLock = true, Pr_Price = normalpricemf + 0};
        Pr_Teams.Add(vrpTeam);

        vrpTeam = new TeamProduct{Pr_Id = 5, Pr_IsLock = true, Pr_Price = normalpricemf + 90};
        Pr_Teams.Add(vrpTeam);

        vrpTeam = new TeamProduct{Pr_Id = 6, Pr_IsLock = true, Pr_Price = normalpricemf + 60};
        Pr_Teams.Add(vrpTeam);	

        vrpTeam = new TeamProduct{Pr_Id = 7, Pr_IsLock = true, Pr_Price = normalpricemf + 10};
        Pr_Teams.Add(vrpTeam);	

        vrpTeam = new TeamProduct{Pr_Id = 8, Pr_IsLock = true, Pr_Price = normalpricemf + 10};
        Pr_Teams.Add(vrpTeam);		

        vrpTeam = new TeamProduct{Pr_Id = 9, Pr_IsLock = true, Pr_Price = normalpricemf + 100};
        Pr_Teams.Add(vrpTeam);

        vrpTeam = new TeamProduct{Pr_Id = 10, Pr_IsLock = true, Pr_Price = normalpricemf + 70};
        Pr_Teams.Add(vrpTeam);

        vrpTeam = new TeamProduct{Pr_Id = 11, Pr_IsLock = true, Pr_Price = normalpricemf + 10};
        Pr_Teams.Add(vrpTeam);

        vrpTeam = new TeamProduct{Pr_Id = 12, Pr_IsLock = true, Pr_Price = normalpricemf + 40};
        Pr_Teams.Add(vrpTeam);

        vrpTeam = new TeamProduct{Pr_Id = 13, Pr_IsLock = true, Pr_Price = normalpricemf + 150};
        Pr_Teams.Add(vrpTeam);

        vrpTeam = new TeamProduct{Pr_Id = 14, Pr_IsLock = true, Pr_Price = normalpricemf + 30};
        Pr_Teams.Add(vrpTeam);		

        vrpTeam = new TeamProduct{Pr_Id = 15, Pr_IsLock = true, Pr_Price = normalpricemf + 20};
        Pr_Teams.Add(vrpTeam);

        vrpTeam = new TeamProduct{Pr_Id = 16, Pr_IsLock = true, Pr_Price = normalpricemf + 40};
        Pr_Teams.Add(vrpTeam);

    }

    /// <summary>
    /// Stadiums 1 to 5 are unlocked at 10 and stadium 6 is locked at 1500. Stadiums 7 to 10 are
    /// locked at price 0, which the stadium migration treats as its markers.
    /// </summary>
    private void InitStadiums()
    {
        StadiumProduct vrpStadium = null;

        vrpStadium = new StadiumProduct{Pr_Id = 1, Pr_IsLock = false, Pr_NameTag = "STADIUM1_NAME", Pr_Price = 10};
        Pr_Stadiums.Add(vrpStadium);

        vrpStadium = new StadiumProduct{Pr_Id = 2, Pr_IsLock = false, Pr_NameTag = "STADIUM2_NAME", Pr_Price = 10};
        Pr_Stadiums.Add(vrpStadium);

        vrpStadium = new StadiumProduct{Pr_Id = 3, Pr_IsLock = false,  Pr_NameTag = "STADIUM3_NAME", Pr_Price = 10};
        Pr_Stadiums.Add(vrpStadium);

        vrpStadium = new StadiumProduct{Pr_Id = 4, Pr_IsLock = false,  Pr_NameTag = "STADIUM4_NAME", Pr_Price = 10};
        Pr_Stadiums.Add(vrpStadium);

        vrpStadium = new StadiumProduct{Pr_Id = 5, Pr_IsLock = false, Pr_NameTag = "STADIUM5_NAME", Pr_Price = 10};
        Pr_Stadiums.Add(vrpStadium);



        vrpStadium = new StadiumProduct{Pr_Id = 6, Pr_IsLock = true, Pr_NameTag = "STADIUM6_NAME", Pr_Price = 1500};
        Pr_Stadiums.Add(vrpStadium);

        vrpStadium = new StadiumProduct{Pr_Id = 7, Pr_IsLock = true, Pr_NameTag = "STADIUM7_NAME", Pr_Price = 0};
        Pr_Stadiums.Add(vrpStadium);

        vrpStadium = new StadiumProduct{Pr_Id = 8, Pr_IsLock = true, Pr_NameTag = "STADIUM8_NAME", Pr_Price = 0};
        Pr_Stadiums.Add(vrpStadium);

        vrpStadium = new StadiumProduct{Pr_Id = 9, Pr_IsLock = true, Pr_NameTag = "STADIUM9_NAME", Pr_Price = 0};
        Pr_Stadiums.Add(vrpStadium);

        vrpStadium = new StadiumProduct{Pr_Id = 10, Pr_IsLock = true, Pr_NameTag = "STADIUM10_NAME", Pr_Price = 0};
        Pr_Stadiums.Add(vrpStadium); 
    }

    /// <summary>
    /// Dispatches on ProductType; any other value leaves every list unchanged without an error.
    /// </summary>
    public void Unlock(IVirtualProduct vrpProduct)
    {
        switch (vrpProduct.ProductType)
        {
            case VirtualProduct.Ball:
                UnlockBall(vrpProduct);
                break;
            case VirtualProduct.Stadium:
                UnlockStadium(vrpProduct);
                break;
            case VirtualProduct.Team:
                UnlockTeam(vrpProduct);
                break;
            case VirtualProduct.Effect:
                UnlockEffect(vrpProduct);
                break;
        }
    }

    private void UnlockStadium(IVirtualProduct vrpProduct)
    {
        // Matches on Pr_ProductId, unlike the Pr_Id match used by InitShopItems, and unlocks only
        // the first match; the other Unlock methods follow the same pattern.
        StadiumProduct stad = Pr_Stadiums.FirstOrDefault(x => x.Pr_ProductId == vrpProduct.ProductId);

        // An unknown product raises a plain Exception before any flag is changed.
        if(stad == null)
            throw new Exception("Próba odblokowania nieznanego stadionu");

        stad.Pr_IsLock = false;
    }

    private void UnlockTeam(IVirtualProduct vrpProduct)
    {
        TeamProduct team =  Pr_Teams.FirstOrDefault(x => x.Pr_ProductId == vrpProduct.ProductId);

        if(team == null)
            throw new Exception("Próba odblokowania nieznanego teamu");

        team.Pr_IsLock = false;
    }

    private void UnlockBall(IVirtualProduct vrpProduct)
    {
        BallProduct ball =  Pr_Balls.FirstOrDefault(x => x.Pr_ProductId == vrpProduct.ProductId);

        if(ball == null)
            throw new Exception("Próba odblokowania nieznanej pilki");

        ball.Pr_IsLock = false;
    }

    private void UnlockEffect(IVirtualProduct vrpProduct)
    {
        EffectProduct effect =  Pr_Effects.FirstOrDefault(x => x.Pr_ProductId == vrpProduct.ProductId);

        if(effect == null)
            throw new Exception("Próba odblokowania nieznanego efektu");

        effect.Pr_IsLock = false;
    }

    /// <summary>
    /// Returns true if any batch was added. On a fresh state holding teams 1 to 16, all three
    /// batches run in one call and leave 68 teams: ids 1 to 36 plus 101 to 132.
    /// </summary>
    private Boolean MigrateTeamFromOldVersion()
    {
        Boolean bMigrated = false;

        int iVersionCode = VersionInfoHandler.GetLastVersionCode();

        // The team list is only extended. Team 17 missing means the batch of teams 17 to 32 was
        // never added, team 33 missing the batch of teams 33 to 36, team 101 the women's teams. Each
        // batch is guarded by its first id, so calling this again adds no duplicates.
        if (Pr_Teams.FirstOrDefault(x => x.Pr_Id == 17) == null)
        {
            Pr_Teams.Add(new TeamProduct { Pr_Id = 17, Pr_IsLock = true, Pr_Price = 270 });
            Pr_Teams.Add(new TeamProduct { Pr_Id = 18, Pr_IsLock = true, Pr_Price = 250 });
            Pr_Teams.Add(new TeamProduct { Pr_Id = 19, Pr_IsLock = true, Pr_Price = 180 });
            Pr_Teams.Add(new TeamProduct { Pr_Id = 20, Pr_IsLock = true, Pr_Price = 170 });
            Pr_Teams.Add(new TeamProduct { Pr_Id = 21, Pr_IsLock = true, Pr_Price = 160 });
            Pr_Teams.Add(new TeamProduct { Pr_Id = 22, Pr_IsLock = true, Pr_Price = 160 });
            Pr_Teams.Add(new TeamProduct { Pr_Id = 23, Pr_IsLock = true, Pr_Price = 140 });
            Pr_Teams.Add(new TeamProduct { Pr_Id = 24, Pr_IsLock = true, Pr_Price = 130 });
            Pr_Teams.Add(new TeamProduct { Pr_Id = 25, Pr_IsLock = true, Pr_Price = 130 });
            Pr_Teams.Add(new TeamProduct { Pr_Id = 26, Pr_IsLock = true, Pr_Price = 130 });
            Pr_Teams.Add(new TeamProduct { Pr_Id = 27, Pr_IsLock = true, Pr_Price = 140 });
            Pr_Teams.Add(new TeamProduct { Pr_Id = 28, Pr_IsLock = true, Pr_Price = 120 });
            Pr_Teams.Add(new TeamProduct { Pr_Id = 29, Pr_IsLock = true, Pr_Price = 80 });
            Pr_Teams.Add(new TeamProduct { Pr_Id = 30, Pr_IsLock = true, Pr_Price = 70 });
            Pr_Teams.Add(new TeamProduct { Pr_Id = 31, Pr_IsLock = true, Pr_Price = 50 });
            Pr_Teams.Add(new TeamProduct { Pr_Id = 32, Pr_IsLock = true, Pr_Price = 70 });


            bMigrated = true;
        }

        if (Pr_Teams.FirstOrDefault(x => x.Pr_Id == 33) == null)
        {
            Pr_Teams.Add(new TeamProduct { Pr_Id = 33, Pr_IsLock = true, Pr_Price = 120 });
            Pr_Teams.Add(new TeamProduct { Pr_Id = 34, Pr_IsLock = true, Pr_Price = 80 });
            Pr_Teams.Add(new TeamProduct { Pr_Id = 35, Pr_IsLock = true, Pr_Price = 100 });
            Pr_Teams.Add(new TeamProduct { Pr_Id = 36, Pr_IsLock = true, Pr_Price = 100 });

            bMigrated = true;
        }

        // The women's teams 101 to 132 are the nations of the men's teams 1 to 32 (id + 100) and
        // cost as their men's team; the batch is guarded by team 101 like the ones above.
        if (Pr_Teams.FirstOrDefault(x => x.Pr_Id == 101) == null)
        {
            // ToList copies the matches before AddRange; without it, Select would enumerate
            // Pr_Teams while it grows and throw InvalidOperationException. Only ids up to 32 are
            // copied, so team 17 at 270 yields team 117 at 270, and teams 33 to 36 get no
            // counterpart.
            Pr_Teams.AddRange(Pr_Teams.Where(x => x.Pr_Id <= 32).ToList().Select(x => new TeamProduct { Pr_Id = x.Pr_Id + 100, Pr_IsLock = true, Pr_Price = x.Pr_Price }));

            bMigrated = true;
        }

        return bMigrated;
    }

    private Boolean MigrateStadiumFromOldVersion()
    {
        Boolean bMigrated = false;

        int iVersionCode = VersionInfoHandler.GetLastVersionCode();

        // Stadium 7 must be in the list, as InitStadiums puts it there; a price of 0 marks it as
        // not yet migrated.
        StadiumProduct vrpStadium = Pr_Stadiums.FirstOrDefault(x => x.Pr_Id == 7);

        if (vrpStadium.Pr_Price == 0)
        {
            // Removing and re-adding moves the item to the end of the list. On a fresh state this
            // block and the next one together leave the order 1 to 6, 7, 8, 9, 10, then 11 and 12.
            Pr_Stadiums.Remove(vrpStadium);
            vrpStadium.Pr_Price = 10;
			vrpStadium.Pr_IsLock = false;
            Pr_Stadiums.Add(vrpStadium);
            bMigrated = true;
        }

        // A zero price on stadium 8 triggers the second step. It reprices 8 to 1500 (locked), 9 to
        // 10 (unlocked) and 10 to 1500 (locked), then appends 11 and 12 at price 0; on a later
        // call 8 costs 1500, so nothing happens.
        vrpStadium = Pr_Stadiums.FirstOrDefault(x => x.Pr_Id == 8);
        if (vrpStadium != null && vrpStadium.Pr_Price == 0)
        {
            Pr_Stadiums.Remove(vrpStadium);
            vrpStadium.Pr_Price = 1500;
            vrpStadium.Pr_IsLock = true;
            vrpStadium.Pr_NameTag = "STADIUM8_NAME";
            Pr_Stadiums.Add(vrpStadium);

            // Stadiums 9 and 10 are looked up without checks, so they must be present whenever
            // stadium 8 still has price 0.
            vrpStadium = Pr_Stadiums.FirstOrDefault(x => x.Pr_Id == 9);
            Pr_Stadiums.Remove(vrpStadium);
            vrpStadium.Pr_Price = 10;
            vrpStadium.Pr_IsLock = false;
            vrpStadium.Pr_NameTag = "STADIUM9_NAME";
            Pr_Stadiums.Add(vrpStadium);

            vrpStadium = Pr_Stadiums.FirstOrDefault(x => x.Pr_Id == 10);
            Pr_Stadiums.Remove(vrpStadium);
            vrpStadium.Pr_Price = 1500;
            vrpStadium.Pr_IsLock = true;
            vrpStadium.Pr_NameTag = "STADIUM10_NAME";
            Pr_Stadiums.Add(vrpStadium);

            vrpStadium = new StadiumProduct { Pr_Id = 11, Pr_IsLock = true, Pr_NameTag = "STADIUM11_NAME", Pr_Price = 0 };
            Pr_Stadiums.Add(vrpStadium);

            vrpStadium = new StadiumProduct { Pr_Id = 12, Pr_IsLock = true, Pr_NameTag = "STADIUM12_NAME", Pr_Price = 0 };
            Pr_Stadiums.Add(vrpStadium);

            bMigrated = true;
        }

        return bMigrated;
    }

    /// <summary>
    /// Runs two chained steps, each keyed on a zero price. On a fresh state both run in one call
    /// and leave balls 1 to 20 in id order, with only ball 20 still at price 0; a second call finds
    /// balls 13 and 15 priced and does nothing.
    /// </summary>
    private Boolean MigrateBallFromOldVersion()
    {
        Boolean bMigrated = false;

        int iVersionCode = VersionInfoHandler.GetLastVersionCode();

        BallProduct vrpBall = Pr_Balls.FirstOrDefault(x => x.Pr_Id == 13);
        BallProduct vrpSkinBall = Pr_Balls.FirstOrDefault(x => x.Pr_Id == 14);

        // First step: ball 13 goes to 250 and ball 14 to 1000, both locked, and balls 15 and 16
        // are appended at price 0 as the next step's markers.
        if (vrpBall.Pr_Price == 0)
        {
            Pr_Balls.Remove(vrpBall);
            vrpBall.Pr_Price = 250;
            vrpBall.Pr_IsLock = true;
            Pr_Balls.Add(vrpBall);

            Pr_Balls.Remove(vrpSkinBall);
            vrpSkinBall.Pr_Price = 1000;
            vrpSkinBall.Pr_IsLock = true;
            Pr_Balls.Add(vrpSkinBall);		

            vrpBall = new BallProduct { Pr_Id = 15, Pr_IsLock = true, Pr_Price = 0, Pr_NameTag = "BALL15_NAME" };
            Pr_Balls.Add(vrpBall);

            vrpBall = new BallProduct { Pr_Id = 16, Pr_IsLock = true, Pr_Price = 0, Pr_NameTag = "BALL16_NAME" };
            Pr_Balls.Add(vrpBall);

            bMigrated = true;
        }

        // Ball 15 exists only after the first step (or in a state already past it), so the two
        // steps must stay in this order.
        vrpBall = Pr_Balls.FirstOrDefault(x => x.Pr_Id == 15);
        vrpSkinBall = Pr_Balls.FirstOrDefault(x => x.Pr_Id == 16);

        // Second step: ball 15 goes to 500 and ball 16 to 550, and balls 17 to 20 are appended;
        // ball 20 is given price 0.
        if (vrpBall.Pr_Price == 0)
        {
            Pr_Balls.Remove(vrpBall);
            vrpBall.Pr_Price = 500;
            vrpBall.Pr_IsLock = true;
            Pr_Balls.Add(vrpBall);

            Pr_Balls.Remove(vrpSkinBall);
            vrpSkinBall.Pr_Price = 550;
            vrpSkinBall.Pr_IsLock = true;
            Pr_Balls.Add(vrpSkinBall);		

            vrpBall = new BallProduct { Pr_Id = 17, Pr_IsLock = true, Pr_Price = 650, Pr_NameTag = "BALL17_NAME" };
            Pr_Balls.Add(vrpBall);

            vrpBall = new BallProduct { Pr_Id = 18, Pr_IsLock = true, Pr_Price = 350, Pr_NameTag = "BALL18_NAME" };
            Pr_Balls.Add(vrpBall);

            vrpBall = new BallProduct { Pr_Id = 19, Pr_IsLock = true, Pr_Price = 200, Pr_NameTag = "BALL19_NAME" };
            Pr_Balls.Add(vrpBall);

            vrpBall = new BallProduct { Pr_Id = 20, Pr_IsLock = true, Pr_Price = 0, Pr_NameTag = "BALL20_NAME" };
            Pr_Balls.Add(vrpBall);

            bMigrated = true;
        }



        return bMigrated;
    }

    /// <summary>
    /// Returns true only when the effects list was null or empty and has now been filled with the
    /// six base effects.
    /// </summary>
    private Boolean MigrateEffectFromOldVersion()
    {
        Boolean bMigrated = false;
        Boolean isEmpty = (Pr_Effects == null || Pr_Effects.Count == 0);

        if (isEmpty)
        {
            // A null list is replaced first so that InitEffects has a list to append to.
            if (Pr_Effects == null)
                Pr_Effects = new List<EffectProduct>();

            InitEffects();
            bMigrated = true;
        }

        return bMigrated;
    }
}
