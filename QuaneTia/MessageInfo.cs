namespace QuaneTia
{
    /// <summary>
    /// Progress message of the contract upload. inContract messages also go to the contracts list,
    /// shown with img and cmessage.
    /// </summary>
    public class MessageInfo
    {
        public bool inContract { get; set; }
        public int pr { get; set; }
        public string message { get; set; }
        public bool showWaiting { get; set; }
        public bool isattach { get; set; }
        public string cmessage { get; set; }
        /// <summary>
        /// The link icon for an uploaded contract, the broken-link icon otherwise.
        /// </summary>
        public string img => isattach ? "pack://application:,,,/Resources/link.png" : "pack://application:,,,/Resources/brlink.png";
    }
}
