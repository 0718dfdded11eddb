/* The game's rules engine behind [DllImport("blast_engine")] in GameCore/BlastEngine.cs.
   Each export is empty until the rules are written: a tap changes nothing and no event comes out. */
#include <stdint.h>

typedef struct { uint32_t type, idx; } EventIn;
typedef struct
{
    uint32_t type, idx, idx_swap_with, direction, prev_cell_overlay, prev_tile_type, prev_tile_cover,
        cell_overlay, tile_type, tile_cover, animation_hint, changed_by_idx;
} EventOut;

void Initialize(uint32_t size_x, uint32_t size_y, const uint32_t *level, uint32_t allowed_tiles_size, const uint32_t *allowed_tiles) {}
void Set(uint32_t idx, uint32_t tile_cover, uint32_t tile_type) {}
void PutEvent(EventIn *e) {}
void Tick(void) {}
void Get(uint32_t idx, uint32_t tile_cover, uint32_t tile_type) {}
void GetEvent(EventOut *e, uint32_t i) {}
void Shutdown(void) {}
