/*
 * Exercises the Menu scene: the typed name stored in PlayerPrefs and shown on Level01's ready
 * panel, an empty name, quitting, and the selection text of the dropdown sample.
 */
using Xunit;

public class MenuTests : Play
{
    [Fact]
    public void NameIsSavedAndStartsLevel01()
    {
        Run("type Name Alice");
        Assert.Equal("Alice", UnityEngine.PlayerPrefs.GetString("PlayerName"));
        string ready = Run("click Menu StartGame", "show");
        Assert.Contains("scene Level01", ready);
        Assert.Contains("\"Ready Alice ? \\n(hit 'space' to kick the ball)\"", ready);
        // After 1.1 s the ready panel is gone and the score reads 0.
        string playing = Run("wait 1.1", "show");
        Assert.DoesNotContain("Ready Panel", playing);
        Assert.Contains("Score (-6, 4.5) \"Score: 0\"", playing);
    }

    [Fact]
    public void EmptyNameStillStarts()
    {
        // With no name typed, the ready text has an empty gap before the question mark.
        Assert.Contains("\"Ready  ? \\n(hit", Run("type Name", "click Menu StartGame", "show"));
    }

    [Fact]
    public void QuitEndsTheHost()
    {
        // QuitGame must make Host.Execute return false, and its output is discarded.
        Assert.False(Host.Execute("click Menu QuitGame", System.IO.TextWriter.Null));
    }

    [Fact]
    public void DropdownSampleShowsSelectionOrError()
    {
        // With nothing picked the sample shows an error, and after picking option 2 it lists the
        // selection.
        Assert.Contains("Selection (0, -3) \"Error: Please make a selection\"", Run("click \"Dropdown Sample\" OnButtonClick", "show"));
        Assert.Contains("Selection (0, -3) \"Selected values:\\n0 - 2\"",
            Run("pick \"Dropdown With Placeholder\" 2", "click \"Dropdown Sample\" OnButtonClick", "show"));
    }
}
