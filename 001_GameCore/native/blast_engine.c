/* blast_engine.c - the game's rules engine, loaded by [DllImport("blast_engine")] in
 * 001_GameCore/src/GameCore/BlastEngine.cs and built by Game.csproj into libblast_engine.so.
 * The numbers below are shared with the C# enums TileType, TriggerType, EventOutType, EventType,
 * CellType and PieceType (001_GameCore/src/GameCore/<name>.cs) and BlastEngine.EventInType.
 *
 * Protocol: PutEvent works out the whole move at once and queues its events; each Tick hands out
 * the next step (at most width*height events), GetEvent reads them, and an empty Tick ends the run.
 * Step 1 holds every destruction as morphs; step 2 the fall, then what changes after it (poop leaving,
 * slime spreading: the C# reads these last morphs as a Spawn collection), which stay in step 1 when nothing
 * falls; step 3 an optional no-moves shuffle and the piece_created events. Initialize never changes the
 * board; Undo gives no events. (A no-moves shuffle right after the changes that follow a fall takes them
 * into its Shuffle collection, where the C# does not show them.)
 *
 * Rules the C# leaves open, chosen here:
 * - Row 0 is the spawner; cells of value 1 or 2 (gaps) hold no tile at rest, tiles fall through gaps.
 *   Tiles 1-20 fall (colours, power pieces, poop); higher values stay put.
 * - A tap on a colour blasts its 4-way group of 2 or more. A group of 5-6 leaves a rocket at the tapped
 *   cell (horizontal when the group is at least as wide as it is tall), 7-8 a bomb, 9 or more an acorn
 *   of the group's colour.
 * - Rocket: its row or column. Bomb: the 3x3 square around it. Acorn: every tile of its colour.
 *   A power piece that is tapped, or hit by anything, fires in turn (chains).
 * - A tapped power piece 4-way connected to other power pieces merges with all of them, and the kinds
 *   in the cluster give the combo: two acorns = acorn_acorn (the whole board); acorn and bomb =
 *   bomb_acorn, acorn and rocket = rocket_acorn (every tile of the acorn's colour turns into a bomb,
 *   or a rocket of random direction, which then fires); two bombs = megabomb (5x5); bomb and rocket =
 *   rocket_bomb (3 rows and 3 columns); rockets only = crossrocket (row and column).
 * - Boosters: shuriken hits every tile of the tapped tile's value; katana the tapped row; wrecking ball
 *   the tapped cell; drill the tapped column; shuffle swaps random disjoint pairs of colours until a
 *   move exists; undo restores the board before the last move that gave events.
 * - Obstacles. A blast hits once each obstacle 4-way next to its group; a power piece or a booster hits
 *   those it reaches (an acorn reaches only its colour). A box, a ghost or a coloured mushroom of colour k
 *   takes hits from blasts of colour k only, and from any power piece or booster; X boxes and X ghosts
 *   from any blast. A box loses a density a hit (2 -> 1 -> 0 -> gone); sleepy goes 1 -> 0 -> gone; a
 *   ghost, a donut, a coloured mushroom and slime go at one hit; a plain mushroom turns into the mushroom
 *   of the blast's colour (a random allowed colour when a power piece or booster hits it); popcorn pops
 *   into POPCORN, which stays on its cell and takes no more hits (the C# has no morph for it). Poop takes
 *   no hits: it falls, and once the fall leaves it on the lowest cell of its column it leaves, a new
 *   colour in its place (the C#'s mid-fall path, RemovePoop, is handed no cells and removes nothing).
 *   A bubble (cell overlay) goes when the tile on it is cleared or blasted into a power piece. After a
 *   move that hit no slime, a random colour next to a slime turns into slime. Tile covers are kept and
 *   move with their tile. The 2x2 giant poops and donuts (17-20, 58-69) are left out: the C# never sets
 *   the flag that moves them as one piece, so each quarter acts as a lone tile (a poop quarter falls) and
 *   goes at one hit.
 * - Each fallen tile moves to its resting cell in one swap, and each empty cell at the top of a column
 *   gets a new colour from the allowed tiles: a morph at row 0, then its swap into the board. (The C#
 *   fall reader, EventToAnimationInterpreter, reads each fall from a tile that was on the board before
 *   the move, or from row 0, so no tile may fall in two steps.)
 * - When the board has settled with neither a group nor a power piece, the colours are shuffled
 *   (disjoint swaps) until a move exists.
 */
#include <stdint.h>
#include <stdlib.h>
#include <string.h>

typedef uint32_t u32;
typedef struct { u32 type, idx; } EventIn;
typedef struct { u32 type, idx, idx_swap_with, direction, prev_cell_overlay, prev_tile_type, prev_tile_cover,
    cell_overlay, tile_type, tile_cover, animation_hint, changed_by_idx; } EventOut;

enum { EV_MORPH = 1, EV_SWAP, EV_PIECE_CREATED };                                 /* EventOutType */
enum { IN_TAP = 1, IN_SHURIKEN, IN_KATANA, IN_WRECKING_BALL, IN_DRILL, IN_UNDO, IN_SHUFFLE }; /* EventInType */
enum { T_HROCKET = 7, T_VROCKET, T_BOMB, T_ACORN, T_POOP = 16, T_GHOST = 21,      /* TileType; acorn = 9 + colour */
    T_GHOST_X = 27, T_BOX = 28, T_BOX_X = 46, T_MUSHROOM_C = 49, T_MUSHROOM = 55, T_SLIME, /* box = 28 + 3 colour + density */
    T_POPCORN = 70, T_POPPED, T_SLEEPY_0, T_SLEEPY_1 };                             /* T_POPPED: TileType.POPCORN */
enum { C_SPAWNER = 1, C_GAP = 2 };                                                 /* CellType None, Empty */
enum { H_INTERNAL, H_MATCH, H_HROCKET, H_VROCKET, H_BOMB, H_ACORN,                 /* TriggerType; acorn_color_k = 5 + k */
    H_CROSSROCKET = 11, H_MEGABOMB, H_ROCKET_BOMB, H_ROCKET_ACORN, H_BOMB_ACORN, H_ACORN_ACORN,
    H_DRILL = 18, H_KATANA, H_SHURIKEN, H_WRECKING_BALL, H_SHUFFLE = 23, H_TRIGGER_SWAP = 31 };

static u32 W, H, N, *board, *saved, *fired, *seen, *order, *tiles, *created, *made, ncreated; /* made: the type of each created piece */
static u32 colour, slimed;                        /* colour of the blast hitting its neighbours (0: any), a slime was hit */
static u32 allowed[64], nallowed, rng = 1;
static EventOut *queue, *out;                     /* queue: the move's events, type 0 = end of a step */
static u32 qn, qcap, qpos, outn;
static u32 *hist, nhist;                          /* undo snapshots of the whole board */

#define CELL(i) board[(i) * 4]                    /* per cell: cell, cell overlay, tile cover, tile */
#define OVERLAY(i) board[(i) * 4 + 1]
#define COVER(i) board[(i) * 4 + 2]
#define TILE(i) board[(i) * 4 + 3]

static u32 rnd(u32 n) { rng ^= rng << 13; rng ^= rng >> 17; rng ^= rng << 5; return rng % n; }
static int basic(u32 t) { return t >= 1 && t <= 6; }
static int power(u32 t) { return t >= T_HROCKET && t < T_ACORN + 6; }
static int on_board(u32 i) { return i >= W && i < N && CELL(i) != C_SPAWNER && CELL(i) != C_GAP; }

static void push(EventOut e)
{
    if (qn == qcap) queue = realloc(queue, (qcap = qcap * 2 + 64) * sizeof(EventOut));
    queue[qn++] = e;
}

static void step(void) { EventOut e = {0}; push(e); }

/* Cell i's tile becomes tile; a bubble on the cell goes when its tile is cleared or made into a power piece. */
static void morph(u32 i, u32 tile, u32 hint, u32 by)
{
    u32 overlay = tile && !power(tile) ? OVERLAY(i) : 0;
    EventOut e = { EV_MORPH, i, i, 0, OVERLAY(i), TILE(i), COVER(i), overlay, tile, COVER(i), hint, by };
    TILE(i) = tile;
    OVERLAY(i) = overlay;
    push(e);
}

/* The tile at a moves to b (and b's, empty for a fall, to a). */
static void swap(u32 a, u32 b, u32 hint)
{
    EventOut e = { EV_SWAP, a, b, 0, 0, TILE(a), COVER(a), 0, TILE(a), COVER(a), hint, a };
    u32 t = TILE(a), c = COVER(a);
    TILE(a) = TILE(b); COVER(a) = COVER(b); TILE(b) = t; COVER(b) = c;
    push(e);
}

/* The cell next to c in direction d (left, right, up, down); off the board (on_board false) past an edge. */
static u32 next(u32 c, u32 d)
{
    if ((d == 0 && c % W == 0) || (d == 1 && c % W == W - 1)) return N;
    return d == 0 ? c - 1 : d == 1 ? c + 1 : d == 2 ? c - W : c + W;
}

/* The cells 4-way connected to p holding the same colour (or, for a power piece, any power piece),
 * in order[], p first, then breadth first (left, right, up, down). */
static u32 group(u32 p)
{
    u32 n = 1, k, d;
    memset(seen, 0, N * sizeof(u32));
    order[0] = p;
    seen[p] = 1;
    for (k = 0; k < n; k++)
        for (d = 0; d < 4; d++) {
            u32 j = next(order[k], d);
            if (!on_board(j) || seen[j]) continue;
            if (power(TILE(p)) ? power(TILE(j)) : basic(TILE(p)) && TILE(j) == TILE(p)) { seen[j] = 1; order[n++] = j; }
        }
    return n;
}

/* What a hit leaves of tile t; t itself when the hit does nothing. */
static u32 damaged(u32 t)
{
    u32 c = t >= T_GHOST && t < T_GHOST_X ? t - T_GHOST + 1 : t >= T_BOX && t < T_BOX_X ? (t - T_BOX) / 3 + 1
          : t >= T_MUSHROOM_C && t < T_MUSHROOM ? t - T_MUSHROOM_C + 1 : 0;
    if ((c && colour && c != colour) || t == T_POOP || t == T_POPPED) return t;
    if (t >= T_BOX && t < T_MUSHROOM_C) return (t - T_BOX) % 3 ? t - 1 : 0;
    if (t == T_MUSHROOM) return T_MUSHROOM_C - 1 + (colour ? colour : allowed[rnd(nallowed)]);
    if (t == T_POPCORN) return T_POPPED;
    if (t == T_SLEEPY_1) return T_SLEEPY_0;
    slimed |= t == T_SLIME;
    return 0;
}

/* An effect reaches cell i: a power piece is queued to fire, any other tile takes a hit. */
static void hit(u32 i, u32 hint, u32 by)
{
    u32 t = TILE(i), d;
    if (!on_board(i) || !t || fired[i]) return;
    if (power(t)) fired[i] = 1;
    else if ((d = damaged(t)) != t) morph(i, d, hint, by);
}

static void line(u32 p, int horizontal, u32 hint, u32 by)
{
    u32 k;
    for (k = 0; k < (horizontal ? W : H); k++) hit(horizontal ? p - p % W + k : p % W + k * W, hint, by);
}

static void area(u32 p, int r, u32 hint, u32 by)
{
    int x, y;
    for (y = (int)(p / W) - r; y <= (int)(p / W) + r; y++)
        for (x = (int)(p % W) - r; x <= (int)(p % W) + r; x++)
            if (x >= 0 && x < (int)W && y >= 0 && y < (int)H) hit(y * W + x, hint, by);
}

static void every(u32 tile, u32 hint, u32 by)
{
    u32 i;
    for (i = 0; i < N; i++) if (on_board(i) && TILE(i) == tile) hit(i, hint, by);
}

/* A power piece fires: its own morph first, then what it reaches, all marked with its own cell. */
static void fire(u32 p)
{
    u32 t = TILE(p);
    u32 hint = t == T_HROCKET ? H_HROCKET : t == T_VROCKET ? H_VROCKET : t == T_BOMB ? H_BOMB : H_ACORN + t - T_ACORN;
    fired[p] = 1;
    morph(p, 0, hint, p);
    if (t == T_HROCKET || t == T_VROCKET) line(p, t == T_HROCKET, hint, p);
    else if (t == T_BOMB) area(p, 1, hint, p);
    else every(t - T_BOMB, hint, p);
}

/* The tapped power piece p merges with the n power pieces of order[] (p first). */
static void combo(u32 p, u32 n)
{
    u32 k, acorns = 0, bombs = 0, acorn = 0, hint;
    for (k = 0; k < n; k++) {
        u32 t = TILE(order[k]);
        if (t >= T_ACORN) acorns++, acorn = t - T_BOMB; else bombs += t == T_BOMB;
    }
    hint = acorns > 1 ? H_ACORN_ACORN : acorns ? (bombs ? H_BOMB_ACORN : H_ROCKET_ACORN)
         : bombs > 1 ? H_MEGABOMB : bombs ? H_ROCKET_BOMB : H_CROSSROCKET;
    for (k = 0; k < n; k++) { fired[order[k]] = 1; morph(order[k], 0, hint, p); }
    if (hint == H_CROSSROCKET) { line(p, 1, H_HROCKET, p); line(p, 0, H_VROCKET, p); }
    else if (hint == H_ROCKET_BOMB)
        for (k = 0; k < 3; k++) {
            line(p + k * W - W, 1, H_HROCKET, p);
            if (p % W + k - 1 < W) line(p + k - 1, 0, H_VROCKET, p);
        }
    else if (hint == H_MEGABOMB) area(p, 2, H_MEGABOMB, p);
    else if (hint == H_ACORN_ACORN) for (k = 0; k < N; k++) hit(k, H_ACORN_ACORN, p);
    else
        for (k = 0; k < N; k++)
            if (on_board(k) && TILE(k) == acorn) {
                morph(k, hint == H_BOMB_ACORN ? T_BOMB : T_HROCKET + rnd(2), H_INTERNAL, p);
                fired[k] = 1;
            }
}

/* Fire the queued power pieces, in board order, until none is left. */
static void chain(void)
{
    u32 i, again = 1;
    while (again)
        for (again = 0, i = 0; i < N; i++)
            if (fired[i] && power(TILE(i))) { fire(i); again = 1; }
}

static void blast(u32 p)
{
    u32 n = group(p), k, d, x0 = W, x1 = 0, y0 = H, y1 = 0, piece = 0;
    if (n < 2) return;
    for (k = 0; k < n; k++) {
        u32 x = order[k] % W, y = order[k] / W;
        if (x < x0) x0 = x;
        if (x > x1) x1 = x;
        if (y < y0) y0 = y;
        if (y > y1) y1 = y;
    }
    if (n >= 9) piece = T_BOMB + TILE(p);
    else if (n >= 7) piece = T_BOMB;
    else if (n >= 5) piece = x1 - x0 >= y1 - y0 ? T_HROCKET : T_VROCKET;
    if (piece) { made[ncreated] = piece; created[ncreated++] = p; }
    colour = TILE(p);
    morph(p, piece, H_MATCH, p);
    for (k = 1; k < n; k++) morph(order[k], 0, H_MATCH, p);
    for (k = 0; k < n; k++)                       /* each obstacle next to the group takes one hit */
        for (d = 0; d < 4; d++) {
            u32 j = next(order[k], d);
            if (on_board(j) && !seen[j] && !basic(TILE(j)) && !power(TILE(j))) { seen[j] = 1; hit(j, H_MATCH, p); }
        }
    colour = 0;
}

/* Compact the n cells c[] (bottom-up) downwards; with spawn, fill the empty ones from row 0 of column x. */
static void settle(const u32 *c, u32 n, u32 x, int spawn)
{
    u32 k, d = 0;
    for (k = 0; k < n; k++)
        if (TILE(c[k])) { if (k != d) swap(c[k], c[d], H_INTERNAL); d++; }
    for (; spawn && d < n; d++) {
        EventOut e = { EV_MORPH, x, c[d], 0, 0, 0, 0, 0, allowed[rnd(nallowed)], 0, H_INTERNAL, x };
        push(e);
        TILE(x) = e.tile_type;
        swap(x, c[d], H_INTERNAL);
    }
}

/* The fall, in one step: first the part of each column open to row 0 (each ending with its spawns),
 * then the parts under a fixed tile. Returns whether anything moved. */
static int gravity(void)
{
    u32 pass, x, y, start = qn;
    for (pass = 0; pass < 2; pass++)
        for (x = 0; x < W; x++) {
            u32 n = 0, s = 0;
            for (y = H - 1; y >= 1; y--) {
                u32 i = y * W + x;
                if (!on_board(i)) continue;
                if (TILE(i) < T_GHOST) order[n++] = i;
                else { if (pass) settle(order + s, n - s, x, 0); s = n; }
            }
            if (!pass) settle(order + s, n - s, x, 1);
        }
    return qn > start;
}

/* After the fall: a poop on the lowest cell of its column leaves, a new colour in its place; after a move
 * that hit no slime, a random colour next to a slime turns into slime. */
static void after_fall(void)
{
    u32 i, j, n = 0;
    memset(seen, 0, N * sizeof(u32));
    for (i = N; i-- > W;) {
        for (j = i + W; j < N && !on_board(j); j += W) {}
        if (on_board(i) && TILE(i) == T_POOP && j >= N) morph(i, allowed[rnd(nallowed)], H_INTERNAL, i);
        for (j = 0; !slimed && TILE(i) == T_SLIME && j < 4; j++) {
            u32 c = next(i, j);
            if (on_board(c) && basic(TILE(c)) && !seen[c]) { seen[c] = 1; order[n++] = c; }
        }
    }
    if (n) { i = order[rnd(n)]; morph(i, T_SLIME, H_INTERNAL, i); }
}

static int moves(void)
{
    u32 i;
    for (i = W; i < N; i++)
        if (on_board(i) && (power(TILE(i)) || (basic(TILE(i)) &&
            ((i % W < W - 1 && on_board(i + 1) && TILE(i + 1) == TILE(i)) || (on_board(i + W) && TILE(i + W) == TILE(i))))))
            return 1;
    return 0;
}

/* Swap random disjoint pairs of colours until a move exists (the booster shuffles even if none can). */
static void shuffle(u32 hint)
{
    u32 i, n = 0, k, tries;
    for (i = 0; i < N; i++) { tiles[i] = TILE(i); if (on_board(i) && basic(TILE(i))) order[n++] = i; }
    for (tries = 0; tries < 100; tries++) {
        for (k = n; k > 1; k--) { u32 j = rnd(k), t = order[k - 1]; order[k - 1] = order[j]; order[j] = t; }
        for (k = 0; k + 1 < n; k += 2) { u32 t = TILE(order[k]); TILE(order[k]) = TILE(order[k + 1]); TILE(order[k + 1]) = t; }
        i = moves();
        for (k = 0; k < N; k++) TILE(k) = tiles[k];
        if (i) break;
    }
    if (tries == 100 && hint == H_SHUFFLE) return;
    for (k = 0; k + 1 < n; k += 2)
        if (TILE(order[k]) != TILE(order[k + 1])) swap(order[k], order[k + 1], hint);
}

void Shutdown(void)
{
    free(board); free(out); free(queue); free(hist);
    board = 0; out = queue = 0; hist = 0;
    W = H = N = qn = qcap = qpos = outn = nhist = 0;
}

void Initialize(u32 w, u32 h, const u32 *level, u32 n, const u32 *allowed_tiles)
{
    u32 i;
    Shutdown();
    W = w; H = h; N = w * h;
    board = calloc(N * 14 + 1, sizeof(u32));
    saved = board + N * 4; fired = saved + N * 4; seen = fired + N; order = seen + N; tiles = order + N; created = tiles + N; made = created + N;
    out = calloc(N + 1, sizeof(EventOut));
    memcpy(board, level, N * 4 * sizeof(u32));
    for (nallowed = i = 0; i < n && nallowed < 64; i++) if (basic(allowed_tiles[i])) allowed[nallowed++] = allowed_tiles[i];
    if (!nallowed) for (i = 0; i < 6; i++) allowed[nallowed++] = i + 1;
    for (rng = 2463534242u, i = 0; i < N * 4; i++) rng = rng * 31 + level[i];
    if (!rng) rng = 1;
}

void Set(u32 idx, u32 tile_cover, u32 tile_type)
{
    if (idx < N) { COVER(idx) = tile_cover; TILE(idx) = tile_type; }
}

void Get(u32 idx, u32 tile_cover, u32 tile_type) { (void)idx; (void)tile_cover; (void)tile_type; }

void PutEvent(const EventIn *e)
{
    u32 p = e->idx, t, n, k, start = qn, falls;
    if (e->type == IN_UNDO) {
        if (nhist) memcpy(board, hist + --nhist * N * 4, N * 4 * sizeof(u32));
        return;
    }
    if (p >= N || e->type < IN_TAP || e->type > IN_SHUFFLE || !on_board(p) || !TILE(p)) return;
    memcpy(saved, board, N * 4 * sizeof(u32));
    memset(fired, 0, N * sizeof(u32));
    ncreated = slimed = 0;
    t = TILE(p);
    switch (e->type) {
    case IN_TAP:
        if (!power(t)) blast(p);
        else if ((n = group(p)) > 1) combo(p, n);
        else fire(p);
        break;
    case IN_SHURIKEN: every(t, H_SHURIKEN, p); break;
    case IN_KATANA: hit(p, H_KATANA, p); line(p, 1, H_KATANA, p); break;
    case IN_WRECKING_BALL: hit(p, H_WRECKING_BALL, p); break;
    case IN_DRILL: hit(p, H_DRILL, p); line(p, 0, H_DRILL, p); break;
    case IN_SHUFFLE: shuffle(H_TRIGGER_SWAP); break;
    }
    chain();
    if (qn == start) return;
    if (e->type != IN_SHUFFLE) {
        k = qn;
        step();
        if (!(falls = gravity())) qn = k;         /* no fall: the changes after it stay in the first step */
        after_fall();
        step();
        if (!moves()) shuffle(H_SHUFFLE);
        for (k = 0; falls && k < ncreated; k++) {
            EventOut c = { EV_PIECE_CREATED, created[k], created[k], 0, 0, made[k], 0, 0, made[k], 0, H_INTERNAL, created[k] };
            push(c);
        }
    }
    hist = realloc(hist, (nhist + 1) * N * 4 * sizeof(u32));
    memcpy(hist + nhist++ * N * 4, saved, N * 4 * sizeof(u32));
}

void Tick(void)
{
    outn = 0;
    while (qpos < qn && outn < N) {
        EventOut e = queue[qpos++];
        if (e.type) out[outn++] = e;
        else if (outn) break;
    }
    if (qpos == qn) qpos = qn = 0;
}

void GetEvent(EventOut *e, u32 i)
{
    EventOut none = {0};
    *e = i < outn ? out[i] : none;
}
