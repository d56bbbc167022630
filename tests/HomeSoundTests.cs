/*
 * Checks that the home sound and music toggles switch their button sprites and the music volume.
 * Music is muted by volume, not by stopping, and both settings survive GameRun.Restart.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class HomeSoundTests
{
    private static string Sprite(string button)
    {
        // GameObject.Find returns only active objects, so the button must be showing.
        return GameObject.Find(button).GetComponent<Image>().sprite.name;
    }

    /// <summary>
    /// Returns the first looping source that is playing, or null, which would make the volume reads
    /// below throw.
    /// </summary>
    private static AudioSource Music()
    {
        foreach (AudioSource source in Object.FindObjectsOfType<AudioSource>())
        {
            if (source.loop && source.isPlaying)
            {
                return source;
            }
        }
        return null;
    }

    [Fact]
    public void HomeSoundAndMusicTogglesAreKeptAcrossRestarts()
    {
        using (GameRun game = new GameRun())
        {
            Assert.Equal("btn_sound_medium", Sprite("Button_sound_home"));
            Assert.Equal(1f, Music().volume);
            game.Do("tap Button_sound_home", "tap Button_music_home");
            // Music() still finds the source, so turning music off sets its volume to 0 rather
            // than stopping it.
            Assert.Equal(0f, Music().volume);

            game.Restart();
            Assert.Equal("btn_sound_off_medium", Sprite("Button_sound_home"));
            Assert.Equal("btn_music_off_medium", Sprite("Button_music_home"));
            Assert.Equal(0f, Music().volume);
            // Music comes back on while sound stays off. The next restart shows each setting was
            // saved on its own.
            game.Do("tap Button_music_home");
            Assert.Equal(1f, Music().volume);

            game.Restart();
            Assert.Equal("btn_sound_off_medium", Sprite("Button_sound_home"));
            Assert.Equal("btn_music_medium", Sprite("Button_music_home"));
            Assert.Equal(1f, Music().volume);
            Assert.Empty(game.errors);
        }
    }
}
