namespace RDS.GUI
{
    /// <summary>
    /// Enumerator odwołań do obrazków na liście ImageList
    /// </summary>
    public enum ImgTV
    {
        /// <summary>
        /// Values are ImageList indexes, so the order must match the image list. Inserting or
        /// removing a member shifts every later index.
        /// </summary>
        Foldery,    // 0
        Folder,
        CmdTxt,
        CmdBin,
        CmdTxtRed,
        CmdTxtGreen,
        About,      // 6
        Database,
        Dictionary,
        Book,
        BookTxt,    // 10
        BookBin,    // 11
        BookNawiasy,
        dbPlay,
        CmdTxtWarning,
    }
}
