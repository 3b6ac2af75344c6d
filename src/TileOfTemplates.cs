using System.Collections.Generic;

// This class just used to shorten a template list variable name

public class TileOfTemplates
{
    /// <summary>
    /// Indexes point into a separate template list, not at template objects.
    /// </summary>
    public List<int> templates = new List<int>(); // List of indexes to a template list

    ~TileOfTemplates() {
        templates.Clear();
    }
}
