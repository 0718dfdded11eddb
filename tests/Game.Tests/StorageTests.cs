/*
 * Checks settings on a fresh persistent folder: Sound starts on, FirstVideo off and HasPlayedGame
 * unset. Values written through PlayerUtility.Settings and PVStorage then read back, while Music,
 * never set, stays true.
 */
using MidaVel.Plugin.Backend;
using Xunit;

namespace Game.Tests
{
    public class StorageTests : GameTest
    {
        [Fact]
        public void SettingsKeepTheirDefaultsUntilSetThenPersist()
        {
            Assert.True(PlayerUtility.Settings.Sound);
            Assert.False(PlayerUtility.Settings.FirstVideo);
            Assert.False(PVStorage.GetBool("HasPlayedGame"));

            PlayerUtility.Settings.Sound = false;
            PVStorage.SetBool("HasPlayedGame", true);

            Assert.False(PlayerUtility.Settings.Sound);
            // Setting Sound leaves Music at its default.
            Assert.True(PlayerUtility.Settings.Music);
            Assert.True(PVStorage.GetBool("HasPlayedGame"));
        }
    }
}
