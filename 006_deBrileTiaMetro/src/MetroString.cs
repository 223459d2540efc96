namespace de.BrileTia.Metro
{
    /// <summary>
    /// Repräsentiert die Standard Messenger-Service Knöpfe welche abhängig von der Sprach-Pakage angezeigt werden!
    /// </summary>
    public enum MetroString
    {
        /// <summary>
        /// Der Ok-Button wird verwendet für Metro-Dialoge bzw MessengerBoxen
        /// </summary>
        Ok,
        /// <summary>
        /// Der Cancel-Button wird verwendet für Metro-Dialoge bzw MessengerBoxen
        /// </summary>
        Cancel,
        /// <summary>
        /// Der Yes-Button wird verwendet für Metro-Dialoge bzw MessengerBoxen
        /// </summary>
        Yes,
        /// <summary>
        /// Der No-Button wird verwendet für Metro-Dialoge bzw MessengerBoxen
        /// </summary>
        No,
        /// <summary>
        /// Der Clear-Button wird verwendet für Metro-Dialoge bzw MessengerBoxen
        /// </summary>
        Clear,
    }
}
