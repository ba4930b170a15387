namespace GARDAREN.ZALVATIA.Devices.Abstraction.Library
{
    #region Proprietà struttura VxDeviceParameters
    /// <summary>
    /// Struttura per settare parametri dei CIS in lib
    /// </summary>
    public struct VxDeviceParameters
    {
        /// <summary>
        /// Nuova metodica per abilitazioni micr
        /// </summary>
        public bool bMICREnable;

        /// <summary>
        /// Font micr attivo riconosciuto in lib
        /// </summary>
        public uint nMICRFont;

        /// <summary>
        /// Abilitazione salvataggio in automatico file waveform e dati riconoscimento
        /// </summary>
        public bool bMICRSaveSamples;

        /// <summary>
        /// Numero di spazi tra dettagli riconosciuti MICR
        /// </summary>
        public uint nMICRSpaces;

        /// <summary>
        /// Default reject
        /// </summary>
        public char cRejectSymbol;

        /// <summary>
        /// Reserved for future use.
        /// </summary>
        public uint nReserved;

        /// <summary>
        /// Reserved for future use.
        /// </summary>
        public bool bReserved;

        /// <summary>
        /// Front 1st format
        /// </summary>
        public VxImageProperties ImagePropertiesFront1;

        /// <summary>
        /// Front 2nd format
        /// </summary>
        public VxImageProperties ImagePropertiesFront2;

        /// <summary>
        /// Rear 1st format
        /// </summary>
        public VxImageProperties ImagePropertiesRear1;

        /// <summary>
        /// Rear 2nd format
        /// </summary>
        public VxImageProperties ImagePropertiesRear2;

        #region Proprietà configurazione snippet
        /// <summary>
        /// Snippet zero 
        /// </summary>
        public SnippetProperties SnippetProperties0;
        /// <summary>
        /// Snippet one 
        /// </summary>
        public SnippetProperties SnippetProperties1;
        /// <summary>
        /// Snippet two 
        /// </summary>
        public SnippetProperties SnippetProperties2;
        /// <summary>
        /// Snippet three 
        /// </summary>
        public SnippetProperties SnippetProperties3;
        /// <summary>
        /// Snippet four 
        /// </summary>
        public SnippetProperties SnippetProperties4;
        /// <summary>
        /// Snippet five 
        /// </summary>
        public SnippetProperties SnippetProperties5;
        /// <summary>
        /// Snippet six 
        /// </summary>
        public SnippetProperties SnippetProperties6;
        /// <summary>
        /// Snippet seven 
        /// </summary>
        public SnippetProperties SnippetProperties7;
        /// <summary>
        /// Snippet eight 
        /// </summary>
        public SnippetProperties SnippetProperties8;
        /// <summary>
        /// Snippet nine 
        /// </summary>
        public SnippetProperties SnippetProperties9;
        #endregion

        #region
        /// <summary>
        /// Parameter to enable/disable the printer automatic activation.
        /// </summary>
        public bool bPrintEnable;


        /// <summary>
        /// Parameter to enable/disable the transport option. 
        /// </summary>
        public bool bOneDoc;


        /// <summary>
        /// Transport options 
        /// </summary>
        public uint nFeedingMode;

        #endregion
    }
    #endregion
}
