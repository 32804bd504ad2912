/*
 * Fills the static data tables with fixed rows. Init calls one add_ method per row, and each add_
 * method wraps every argument in a Variant of the same type and adds a new row object to its table
 * keyed by the row's id. Rows refer to one another by id, for example a tower's weapon, a weapon's
 * bullet_id, a bullet's interactor_id and a wave's dungeonid and vehicleid, so changing an id
 * means following those columns through the other tables. Arguments are positional, and the column
 * comments above each block give their order.
 */
using Sql2Cs;

namespace StaticData
{
    /// <summary>
    /// The generated half of Data, in the form Sql2Cs exports it: Init fills every table with its
    /// rows, each row keyed by its id. One add method per table takes the columns in table order.
    /// </summary>
    public partial class Data
    {
        /// <summary>
        /// No add_ method reads another table, so the blocks could run in any order; ids link the
        /// tables, not the order in which rows are added.
        /// </summary>
        public void Init()
        {
            //         id  name                   type speed radius power life  interactor
            add_bullet(1,  "base",                1,   30f,  0f,    10,   1.2f, 1);
            add_bullet(2,  "shootgun",            1,   30f,  0f,    6,    0.6f, 1);
            // sniper's bullet_type_id 5 is the bullet_type row named piercing, and its speed of 60
            // is twice that of base.
            add_bullet(3,  "sniper",              5,   60f,  0f,    40,   1f,   1);
            // The alt_ bullets here other than alt_mine have speed 0, explosion_radius -1 and
            // life_time 0; interactor_id picks their effect row, so alt_add_speed points at
            // interactor 3, add_speed, with max_time 10.
            add_bullet(4,  "alt_add_speed",       1,   0f,   -1f,   50,   0f,   3);
            add_bullet(5,  "alt_add_hp",          1,   0f,   -1f,   50,   0f,   4);
            add_bullet(6,  "alt_shield",          1,   0f,   -1f,   0,    0f,   2);
            // alt_mine is the only bullet of bullet_type 2, named mine, and has the longest
            // life_time, 60, with an explosion_radius of 5.
            add_bullet(7,  "alt_mine",            2,   0f,   5f,    50,   60f,  1);
            add_bullet(8,  "alt_revive_objects",  1,   0f,   -1f,   0,    0f,   5);
            // alt_add_damage_mult links to interactor 6, add_damage_mult, with max_time 15; it is
            // bullet 9, while alt_revive_objects above is bullet 8.
            add_bullet(9,  "alt_add_damage_mult", 1,   0f,   -1f,   100,  0f,   6);
            add_bullet(10, "airstrike",           1,   20f,  6f,    8,    0.5f, 1);
            add_bullet(11, "freeze",              1,   30f,  0f,    0,    1.2f, 7);
            add_bullet(12, "invisible",           1,   0f,   -1f,   0,    0f,   8);
            add_bullet(13, "slow",                1,   30f,  0f,    50,   1.2f, 9);
            // flame's interactor_id 10 is every_second_dot, with max_time 3; weapon 13,
            // tower_flame, fires this bullet, and tower 2 uses that weapon.
            add_bullet(14, "flame",               1,   25f,  0f,    5,    0.8f, 10);
            // mortar is bullet_type 4, ballistic, with an explosion_radius of 4; weapon 14 fires
            // it for tower 3.
            add_bullet(15, "mortar",              4,   20f,  4f,    10,   3f,   1);

            // bullet_type has ids 1, 2, 4 and 5, and every bullet_type_id above is one of them.
            add_bullet_type(1, "simple");
            add_bullet_type(2, "mine");
            add_bullet_type(4, "ballistic");
            add_bullet_type(5, "piercing");

            //               id week day gold silver vehicle
            add_daily_reward(1, 1,   1,  0,   50,    0);
            // Week 1 runs days 1 to 7 in id order; silver rises 50, 75, 100, 150, 200 on the
            // silver days, while day 4 pays 2 gold and day 7 pays 5 gold.
            add_daily_reward(2, 1,   2,  0,   75,    0);
            add_daily_reward(3, 1,   3,  0,   100,   0);
            add_daily_reward(4, 1,   4,  2,   0,     0);
            add_daily_reward(5, 1,   5,  0,   150,   0);
            add_daily_reward(6, 1,   6,  0,   200,   0);
            // Day 7 is the only row with a nonzero vehicle value, 50, which equals the id of
            // vehicle row tank_50.
            add_daily_reward(7, 1,   7,  5,   0,     50);

            //          id name          prefab       store gold silver show progress energy prev wins season sort once_gold once_silver
            add_dungeon(2, "dungeon_02", "dungeon02", "",   0,   0,     1,   0,       100,   -1,  1,   1,     1,   5,        100);
            // Dungeon 3 has prev_id 2 and wins_fornextunlock 2; dungeon 2 has prev_id -1, which is
            // not the id of any dungeon row.
            add_dungeon(3, "dungeon_03", "dungeon03", "",   0,   150,   1,   0,       120,   2,   2,   1,     2,   5,        150);
            // Dungeon 4 is the only one priced in gold, 30 cubes plus 500 silver, and the only one
            // in season 2.
            add_dungeon(4, "dungeon_04", "dungeon04", "",   30,  500,   1,   0,       150,   3,   0,   2,     3,   10,       200);

            //                   id needexp gold silver
            add_exprating_reward(1, 5,      0,   50);
            // needexp rises 5, 15, 30, 60, 100 with id; the main menu's ExpRating builds one claim
            // row per exprating_reward key, five for these rows.
            add_exprating_reward(2, 15,     1,   0);
            add_exprating_reward(3, 30,     0,   100);
            add_exprating_reward(4, 60,     2,   0);
            add_exprating_reward(5, 100,    5,   200);

            //             id  name                max_time
            add_interactor(1,  "apply_damage",     0.5f);
            // Interactor ids 1 to 10 are the values bullets store in interactor_id; max_time
            // ranges from 0.5 for apply_damage, add_hp and revive_objects up to 15 for
            // add_damage_mult.
            add_interactor(2,  "shield",           10f);
            add_interactor(3,  "add_speed",        10f);
            add_interactor(4,  "add_hp",           0.5f);
            add_interactor(5,  "revive_objects",   0.5f);
            add_interactor(6,  "add_damage_mult",  15f);
            add_interactor(7,  "freeze",           2f);
            add_interactor(8,  "invisible",        10f);
            add_interactor(9,  "slow",             3f);
            add_interactor(10, "every_second_dot", 3f);

            // The single prices row charges 5 gold cubes and no silver for continuewave.
            add_prices(1, "continuewave", 5, 0);

            add_seasons(1, "season_1", "", -1);
            // Season 2 has prev_id 1, and season 1 has -1, which matches no seasons id; dungeons 2
            // and 3 are in season 1 and dungeon 4 is in season 2.
            add_seasons(2, "season_2", "", 1);

            //       id key               ru                  en              pl
            add_text(1, "TOWER.NAME_1",   "Пушка",            "Cannon",       "Działo");
            // LocalizedText.GetText finds a row by key, not by id, and returns ru for Russian, pl
            // for Polish and en for any other system language, so GetText("TOWER.NAME_2") on a
            // Polish system returns Miotacz.
            add_text(2, "TOWER.NAME_2",   "Огнемёт",          "Flamer",       "Miotacz");
            add_text(3, "TOWER.NAME_3",   "Мортира",          "Mortar",       "Moździerz");
            add_text(4, "TOWER.NAME_4",   "Зенитка",          "Flak",         "Przeciwlotnik");
            add_text(5, "DUNGEON.NAME_2", "Зелёная долина",   "Green Valley", "Zielona dolina");
            add_text(6, "DUNGEON.NAME_3", "Каменный перевал", "Stone Pass",   "Kamienna przełęcz");
            add_text(7, "DUNGEON.NAME_4", "Ледяной форт",     "Frozen Fort",  "Lodowy fort");
            // TOWER.NAME_5 and TOWER.NAME_6 follow the dungeon keys, which changes nothing because
            // lookup goes by key; a key added twice would resolve to the first match in the
            // table's enumeration.
            add_text(8, "TOWER.NAME_5",   "Морозилка",        "Freezer",      "Zamrażarka");
            add_text(9, "TOWER.NAME_6",   "Замедлитель",      "Slower",       "Spowalniacz");

            // botNames takes bare strings with no id, unlike the tables.
            botNames.Add("Ivan");
            botNames.Add("Marek");
            botNames.Add("Olga");
            botNames.Add("Tomek");
            botNames.Add("Boris");

            //        id name      prefab     show random hard radius aspeed dmg gold silver setup weapon pvo revive
            add_tower(1, "cannon", "tower_1", 1,   0,     50,  20,    50,    15, 0,   0,     30,   1,     0,  20);
            // flamer's weapon 13 is tower_flame, which fires bullet 14, flame, whose interactor is
            // 10; the tower costs 150 silver and has a setup_price of 40.
            add_tower(2, "flamer", "tower_2", 1,   0,     40,  15,    40,    10, 0,   150,   40,   13,    0,  30);
            // mortar is the only tower priced in gold, 30 cubes with no silver.
            add_tower(3, "mortar", "tower_3", 1,   0,     60,  30,    30,    30, 30,  0,     60,   14,    0,  40);
            // flak is the only tower with isPVO 1 and shares weapon 1, base, with cannon.
            add_tower(4, "flak",   "tower_4", 1,   0,     50,  25,    60,    15, 0,   300,   50,   1,     1,  30);
            // freezer and slower deal 0 damage; freezer's weapon 16 fires bullet 11, freeze, which
            // links to interactor 7 with max_time 2.
            add_tower(5, "freezer", "tower_5", 1,  0,     40,  20,    50,    0,  0,   200,   40,   16,    0,  30);
            // slower's weapon 17 fires bullet 13, slow, which links to interactor 9 with max_time
            // 3.
            add_tower(6, "slower", "tower_6", 1,   0,     40,  20,    50,    0,  0,   100,   30,   17,    0,  20);

            //                 id tower level hard dmg price
            add_tower_upgrades(1, 1,    1,    10,  5,  50);
            // Each of towers 1 to 6 has two rows, levels 1 and 2; for tower 1 level 2 the row
            // holds hardness 25, damage 10 and price 100, and towers 5 and 6 have damage 0 at both
            // levels.
            add_tower_upgrades(2, 1,    2,    25,  10, 100);
            add_tower_upgrades(3, 2,    1,    10,  3,  60);
            add_tower_upgrades(4, 2,    2,    20,  6,  120);
            add_tower_upgrades(5, 3,    1,    10,  10, 80);
            add_tower_upgrades(6, 3,    2,    20,  20, 160);
            add_tower_upgrades(7, 4,    1,    10,  5,  60);
            add_tower_upgrades(8, 4,    2,    20,  10, 120);
            add_tower_upgrades(9, 5,    1,    10,  0,  60);
            add_tower_upgrades(10, 5,   2,    20,  0,  120);
            add_tower_upgrades(11, 6,   1,    10,  0,  50);
            add_tower_upgrades(12, 6,   2,    20,  0,  100);

            //          id   name           prefab         store price show random hard speed aspeed dmg gold silver spec fly unlock
            add_vehicle(20,  "enemy_light", "vehicle_20",  "",   0,    0,   0,     60,  40,   20,    3,  0,   0,     -1,  0,  0);
            // Vehicle columns run hardness, speed, attackspeed, damage, so enemy_heavy has
            // hardness 150, speed 30, attackspeed 30 and damage 8.
            add_vehicle(21,  "enemy_heavy", "vehicle_21",  "",   0,    0,   0,     150, 30,   30,    8,  0,   0,     -1,  0,  0);
            // enemy_drone is the only vehicle with isflying 1, and wave 4 spawns it in dungeon 3.
            add_vehicle(22,  "enemy_drone", "vehicle_22",  "",   0,    0,   0,     40,  50,   40,    3,  0,   0,     -1,  1,  0);
            // The three tank rows have show_in_game 1 and specweaponid 15, 11 and 12, the weapons
            // spec_invisible, spec_turret and spec_airstrike; the enemy rows hold -1, which is no
            // weapon id.
            add_vehicle(44,  "tank_44",     "vehicle_44",  "",   0,    1,   0,     100, 50,   50,    20, 0,   0,     15,  0,  0);
            add_vehicle(50,  "tank_50",     "vehicle_50",  "",   0,    1,   0,     140, 60,   60,    30, 500, 0,     11,  0,  0);
            // Row 106 has the id that the menus' kit dialogs store as tank_dbid and
            // premiumtank_dbid; its price_goldcube is 300, with no silver.
            add_vehicle(106, "tank_106",    "vehicle_106", "",   0,    1,   0,     120, 55,   55,    25, 300, 0,     12,  0,  0);

            //        id dungeon number vehicle hard speed dmg aspeed behavior count gold silver one_gold one_silver weapon timer limit energy_bot energy boss drop_chance drop_count
            add_waves(1, 2,      1,     20,     60,  40,   6,  20,    0,       3,    0,   30,    0,       5,         1,     3f,   2,    5,         20,    0,   50,         1);
            // Wave columns run hardness, speed, damage, attackspeed, so damage comes before
            // attackspeed, unlike in add_vehicle; wave 1 sends 3 of vehicle 20 with hardness 60,
            // speed 40, damage 6 and attackspeed 20.
            add_waves(2, 2,      2,     20,     60,  40,   6,  20,    1,       2,    0,   40,    0,       5,         1,     3f,   0,    5,         20,    0,   50,         1);
            // Wave 3 is dungeon 2's boss row: one vehicle 21 at hardness 120, paying 1 gold cube
            // for the wave and 1 gold plus 20 silver for the enemy, with dropexp_chance 100 and
            // dropexp_count 3.
            add_waves(3, 2,      2,     21,     120, 30,   10, 20,    2,       1,    1,   0,     1,       20,        1,     4f,   0,    10,        0,     1,   100,        3);
            // Wave 4 is the only row for dungeon 3 and sends 3 of vehicle 22.
            add_waves(4, 3,      1,     22,     40,  50,   3,  40,    2,       3,    0,   50,    0,       5,         1,     3f,   0,    5,         20,    0,   50,         1);
            // Wave 5, dungeon 4's only row, is also a boss row, with two vehicle 21 at hardness
            // 150.
            add_waves(5, 4,      1,     21,     150, 30,   8,  30,    1,       2,    1,   60,    1,       20,        1,     4f,   0,    10,        20,    1,   100,        3);

            //         id  name                   cooldown per count bullet type scatter alt
            add_weapon(1,  "base",                1f,      1,  0,    1,     1,   0f,     0);
            // shootgun has bullets_per_attack 5, bullets_count 50 and a scatter of 15, and uses
            // bullet 2.
            add_weapon(2,  "shootgun",            1.2f,    5,  50,   2,     1,   15f,    0);
            add_weapon(3,  "sniper",              2f,      1,  10,   3,     1,   0f,     0);
            // is_alt is 1 for the alt_ weapons 4, 5, 6, 7, 9 and 10, 2 for the spec_ weapons 11,
            // 12 and 15, and 0 for the rest.
            add_weapon(4,  "alt_add_speed",       1f,      1,  1,    4,     1,   0f,     1);
            add_weapon(5,  "alt_add_hp",          1f,      1,  1,    5,     1,   0f,     1);
            add_weapon(6,  "alt_shield",          1f,      1,  1,    6,     1,   0f,     1);
            add_weapon(7,  "alt_mine",            1f,      1,  3,    7,     1,   0f,     1);
            // speed_gun has the shortest cooldown, 0.3, and reuses bullet 1.
            add_weapon(8,  "speed_gun",           0.3f,    1,  40,   1,     1,   5f,     0);
            add_weapon(9,  "alt_add_damage_mult", 1f,      1,  1,    9,     1,   0f,     1);
            // Weapon 10 fires bullet 8 and weapon 9 fires bullet 9, so weapon and bullet ids do
            // not always line up; bullet 10 is airstrike, fired by weapon 12.
            add_weapon(10, "alt_revive_objects",  1f,      1,  1,    8,     1,   0f,     1);
            // spec_turret uses weapon_type_id 2 and spec_airstrike uses 3; every other weapon uses
            // 1.
            add_weapon(11, "spec_turret",         10f,     1,  1,    1,     2,   0f,     2);
            add_weapon(12, "spec_airstrike",      10f,     3,  3,    10,    3,   0f,     2);
            add_weapon(13, "tower_flame",         1f,      1,  0,    14,    1,   0f,     0);
            // The tower_ weapons have bullets_count 0, as does base.
            add_weapon(14, "tower_mortar",        2f,      1,  0,    15,    1,   0f,     0);
            add_weapon(15, "spec_invisible",      10f,     1,  3,    12,    1,   0f,     2);
            add_weapon(16, "tower_freeze",        3f,      1,  0,    11,    1,   0f,     0);
            add_weapon(17, "tower_slow",          1.5f,    1,  0,    13,    1,   0f,     0);
        }

        /// <summary>
        /// id serves both as the table key and as the row's own id field, so the two cannot differ;
        /// each other argument is wrapped into the field of the same name.
        /// </summary>
        void add_bullet(int id, string name, int bullet_type_id, float speed, float explosion_radius, int power, float life_time, int interactor_id)
        {
            bullet.Add(id, new bullet() {
                id = new Variant<int>(id),
                name = new Variant<string>(name),
                bullet_type_id = new Variant<int>(bullet_type_id),
                speed = new Variant<float>(speed),
                explosion_radius = new Variant<float>(explosion_radius),
                power = new Variant<int>(power),
                life_time = new Variant<float>(life_time),
                interactor_id = new Variant<int>(interactor_id)
            });
        }

        void add_bullet_type(int id, string name)
        {
            bullet_type.Add(id, new bullet_type() {
                id = new Variant<int>(id),
                name = new Variant<string>(name)
            });
        }

        /// <summary>
        /// The header's gold and silver columns are ingoldcubes and insilvercoin here.
        /// </summary>
        void add_daily_reward(int id, int week, int day, int ingoldcubes, int insilvercoin, int vehicle)
        {
            daily_reward.Add(id, new daily_reward() {
                id = new Variant<int>(id),
                week = new Variant<int>(week),
                day = new Variant<int>(day),
                ingoldcubes = new Variant<int>(ingoldcubes),
                insilvercoin = new Variant<int>(insilvercoin),
                vehicle = new Variant<int>(vehicle)
            });
        }

        /// <summary>
        /// Header short names map as follows: store to store_id, show to show_in_game, energy to
        /// startenergy, prev to prev_id, wins to wins_fornextunlock, sort to sort_order, and
        /// once_gold and once_silver to reward_goldcube_once and reward_silvercoin_once.
        /// </summary>
        void add_dungeon(int id, string name, string prefab, string store_id, int price_goldcube, int price_silvercoin, int show_in_game, int progress, int startenergy, int prev_id, int wins_fornextunlock, int season_id, int sort_order, int reward_goldcube_once, int reward_silvercoin_once)
        {
            dungeon.Add(id, new dungeon() {
                id = new Variant<int>(id),
                name = new Variant<string>(name),
                prefab = new Variant<string>(prefab),
                store_id = new Variant<string>(store_id),
                price_goldcube = new Variant<int>(price_goldcube),
                price_silvercoin = new Variant<int>(price_silvercoin),
                show_in_game = new Variant<int>(show_in_game),
                progress = new Variant<int>(progress),
                startenergy = new Variant<int>(startenergy),
                prev_id = new Variant<int>(prev_id),
                wins_fornextunlock = new Variant<int>(wins_fornextunlock),
                season_id = new Variant<int>(season_id),
                sort_order = new Variant<int>(sort_order),
                reward_goldcube_once = new Variant<int>(reward_goldcube_once),
                reward_silvercoin_once = new Variant<int>(reward_silvercoin_once)
            });
        }

        void add_exprating_reward(int id, int needexp, int reward_goldcube, int reward_silvercoin)
        {
            exprating_reward.Add(id, new exprating_reward() {
                id = new Variant<int>(id),
                needexp = new Variant<int>(needexp),
                reward_goldcube = new Variant<int>(reward_goldcube),
                reward_silvercoin = new Variant<int>(reward_silvercoin)
            });
        }

        void add_interactor(int id, string name, float max_time)
        {
            interactor.Add(id, new interactor() {
                id = new Variant<int>(id),
                name = new Variant<string>(name),
                max_time = new Variant<float>(max_time)
            });
        }

        void add_prices(int id, string itemname, int price_ingoldcube, int price_insilvercoin)
        {
            prices.Add(id, new prices() {
                id = new Variant<int>(id),
                itemname = new Variant<string>(itemname),
                price_ingoldcube = new Variant<int>(price_ingoldcube),
                price_insilvercoin = new Variant<int>(price_insilvercoin)
            });
        }

        void add_seasons(int id, string name, string description, int prev_id)
        {
            seasons.Add(id, new seasons() {
                id = new Variant<int>(id),
                name = new Variant<string>(name),
                description = new Variant<string>(description),
                prev_id = new Variant<int>(prev_id)
            });
        }

        void add_text(int id, string key, string ru, string en, string pl)
        {
            text.Add(id, new text() {
                id = new Variant<int>(id),
                key = new Variant<string>(key),
                ru = new Variant<string>(ru),
                en = new Variant<string>(en),
                pl = new Variant<string>(pl)
            });
        }

        /// <summary>
        /// Header short names map as follows: random to can_random_buy, hard to hardness, radius to
        /// attackradius, aspeed to attackspeed, setup to setup_price, pvo to isPVO and revive to
        /// revive_price.
        /// </summary>
        void add_tower(int id, string name, string prefab, int show_in_game, int can_random_buy, int hardness, int attackradius, int attackspeed, int damage, int price_goldcube, int price_silvercoin, int setup_price, int weapon, int isPVO, int revive_price)
        {
            tower.Add(id, new tower() {
                id = new Variant<int>(id),
                name = new Variant<string>(name),
                prefab = new Variant<string>(prefab),
                show_in_game = new Variant<int>(show_in_game),
                can_random_buy = new Variant<int>(can_random_buy),
                hardness = new Variant<int>(hardness),
                attackradius = new Variant<int>(attackradius),
                attackspeed = new Variant<int>(attackspeed),
                damage = new Variant<int>(damage),
                price_goldcube = new Variant<int>(price_goldcube),
                price_silvercoin = new Variant<int>(price_silvercoin),
                setup_price = new Variant<int>(setup_price),
                weapon = new Variant<int>(weapon),
                isPVO = new Variant<int>(isPVO),
                revive_price = new Variant<int>(revive_price)
            });
        }

        void add_tower_upgrades(int id, int tower_id, int upgrade_level, int hardness, int damage, int price)
        {
            tower_upgrades.Add(id, new tower_upgrades() {
                id = new Variant<int>(id),
                tower_id = new Variant<int>(tower_id),
                upgrade_level = new Variant<int>(upgrade_level),
                hardness = new Variant<int>(hardness),
                damage = new Variant<int>(damage),
                price = new Variant<int>(price)
            });
        }

        /// <summary>
        /// spec maps to specweaponid, fly to isflying and unlock to unlock_dungeon_id; unlike in
        /// add_waves, attackspeed comes before damage.
        /// </summary>
        void add_vehicle(int id, string name, string prefab, string store_id, int price, int show_in_game, int can_random_buy, int hardness, int speed, int attackspeed, int damage, int price_goldcube, int price_silvercoin, int specweaponid, int isflying, int unlock_dungeon_id)
        {
            vehicle.Add(id, new vehicle() {
                id = new Variant<int>(id),
                name = new Variant<string>(name),
                prefab = new Variant<string>(prefab),
                store_id = new Variant<string>(store_id),
                price = new Variant<int>(price),
                show_in_game = new Variant<int>(show_in_game),
                can_random_buy = new Variant<int>(can_random_buy),
                hardness = new Variant<int>(hardness),
                speed = new Variant<int>(speed),
                attackspeed = new Variant<int>(attackspeed),
                damage = new Variant<int>(damage),
                price_goldcube = new Variant<int>(price_goldcube),
                price_silvercoin = new Variant<int>(price_silvercoin),
                specweaponid = new Variant<int>(specweaponid),
                isflying = new Variant<int>(isflying),
                unlock_dungeon_id = new Variant<int>(unlock_dungeon_id)
            });
        }

        /// <summary>
        /// The 22 positional columns include one float, spawntimer. one_gold and one_silver map to
        /// the oneenemy_ rewards, limit to spawnlimit, energy_bot to energy_eachbot, and
        /// drop_chance and drop_count to the dropexp_ pair.
        /// </summary>
        void add_waves(int id, int dungeonid, int number, int vehicleid, int hardness, int speed, int damage, int attackspeed, int behavior, int count, int reward_ingoldcube, int reward_insilvercoin, int oneenemy_reward_ingoldcube, int oneenemy_reward_insilvercoin, int weaponid, float spawntimer, int spawnlimit, int energy_eachbot, int energy, int boss, int dropexp_chance, int dropexp_count)
        {
            waves.Add(id, new waves() {
                id = new Variant<int>(id),
                dungeonid = new Variant<int>(dungeonid),
                number = new Variant<int>(number),
                vehicleid = new Variant<int>(vehicleid),
                hardness = new Variant<int>(hardness),
                speed = new Variant<int>(speed),
                damage = new Variant<int>(damage),
                attackspeed = new Variant<int>(attackspeed),
                behavior = new Variant<int>(behavior),
                count = new Variant<int>(count),
                reward_ingoldcube = new Variant<int>(reward_ingoldcube),
                reward_insilvercoin = new Variant<int>(reward_insilvercoin),
                oneenemy_reward_ingoldcube = new Variant<int>(oneenemy_reward_ingoldcube),
                oneenemy_reward_insilvercoin = new Variant<int>(oneenemy_reward_insilvercoin),
                weaponid = new Variant<int>(weaponid),
                spawntimer = new Variant<float>(spawntimer),
                spawnlimit = new Variant<int>(spawnlimit),
                energy_eachbot = new Variant<int>(energy_eachbot),
                energy = new Variant<int>(energy),
                boss = new Variant<int>(boss),
                dropexp_chance = new Variant<int>(dropexp_chance),
                dropexp_count = new Variant<int>(dropexp_count)
            });
        }

        /// <summary>
        /// per maps to bullets_per_attack, count to bullets_count, bullet to bullet_id, type to
        /// weapon_type_id and alt to is_alt; cooldown and scatter are the float columns.
        /// </summary>
        void add_weapon(int id, string name, float cooldown, int bullets_per_attack, int bullets_count, int bullet_id, int weapon_type_id, float scatter, int is_alt)
        {
            weapon.Add(id, new weapon() {
                id = new Variant<int>(id),
                name = new Variant<string>(name),
                cooldown = new Variant<float>(cooldown),
                bullets_per_attack = new Variant<int>(bullets_per_attack),
                bullets_count = new Variant<int>(bullets_count),
                bullet_id = new Variant<int>(bullet_id),
                weapon_type_id = new Variant<int>(weapon_type_id),
                scatter = new Variant<float>(scatter),
                is_alt = new Variant<int>(is_alt)
            });
        }
    }
}
