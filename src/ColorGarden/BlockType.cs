namespace ColorGarden
{
    /// <summary>
    /// Block ids the code names; an empty ground cell is drawn as the cylinder block.
    /// </summary>
    public enum BlockType
    {
        Cylinder = 2
    }
}
