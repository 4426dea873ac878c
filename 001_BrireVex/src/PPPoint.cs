namespace BrireVex
{
    /// <summary>
    /// A pen point on its way to the writing pad. IsAddedPt marks points filled in between
    /// reported ones.
    /// </summary>
    public class PPPoint
    {
        public PPPointType Type;
        public int xPos;
        public int yPos;
        public bool IsAddedPt;

        public PPPoint(PPPointType type, int x, int y, bool isAddedPt)
        {
            Type = type;
            xPos = x;
            yPos = y;
            IsAddedPt = isAddedPt;
        }
    }
}
