/*
 * The causes the rules engine reports for an event, by number: matches, single power pieces,
 * two-piece combos, boosters, shuffle, swap and trigger kinds, with max one past the last.
 */
namespace GameCore
{
    // EventOut.animation_hint; the same numbers are in 001_GameCore/native/blast_engine.c.
    public enum TriggerType
    {
        internal_logic,
        match,
        rocket_horizontal,
        rocket_vertical,
        bomb,
        acorn_color_0,
        acorn_color_1,
        acorn_color_2,
        acorn_color_3,
        acorn_color_4,
        acorn_color_5,
        crossrocket = 11,
        megabomb = 12,
        rocket_bomb = 13,
        rocket_acorn = 14,
        bomb_acorn = 15,
        acorn_acorn = 16,
        /// <summary>
        /// Numbering runs on implicitly after acorn_acorn (16): acorn_combo is 17, booster_drill
        /// 18, and max 32.
        /// </summary>
        acorn_combo,
        booster_drill,
        booster_katana,
        booster_shuriken,
        booster_wrecking_ball,
        booster_shuffle,
        Shuffle,
        swap,
        TriggerSelf,
        TriggerBombRow,
        TriggerBombCol,
        TriggerBombArea,
        TriggerRow,
        TriggerCol,
        TriggerSwap,
        max
    }
}
