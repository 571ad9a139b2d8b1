using System.Configuration;
using System.Drawing;
using System.Drawing.Text;

namespace Ixrodex.BolUtils.Printable
{
    /// <summary>
    /// Utilities per il disegno di caratteri utilizzati per la stampa di dati su tessere.
    /// </summary>
    public static class FontLoader
    {
        /// <summary>
        /// Nome del file di carattere utilizzato per la visualizzazione dei codici bidimensionali.
        /// </summary>
        public static string DefaultBarCodeFontFileName
        {
            get { return ConfigurationManager.AppSettings["BolPrinter:DefaultBarCodeFontFileName"]; }
        }

        /// <summary>
        /// Nome del file di carattere utilizzato per la visualizzazione dei codici di testo.
        /// </summary>
        public static string DefaultTextFontFileName
        {
            get { return ConfigurationManager.AppSettings["BolPrinter:DefaultTextFontFileName"]; }
        }

        /// <summary>
        /// Converte le dimensioni da millimetri a unità native del Point.
        /// </summary>
        /// <param name="sizeInMillimeters">Parametro di dimensione (mm).</param>
        /// <returns>Valore convertito nell'unità nativa (Inch /100).</returns>
        public static float MillimetersToNative(float sizeInMillimeters)
        {
            // One millimetre is 100 / 25.4 = 3.937008 hundredths of an inch, so 25.4 mm gives 100
            // and 10 mm gives about 39.37.
            return sizeInMillimeters * 3.937008F;
        }

        /// <summary>
        /// Carica una famiglia di caratteri a partire da un file.
        /// </summary>
        /// <param name="fileName">Nome del file da cui caricare il carattere.</param>
        /// <returns>Famiglia di caratteri caricata a partire dal file specificato.</returns>
        public static FontFamily LoadFontFamilyFromFile(string fileName)
        {
            var pfc = new PrivateFontCollection();
            pfc.AddFontFile(fileName);
            // This throws IndexOutOfRangeException if the file added no family to the collection.
            var ff = pfc.Families[0];

            //Preferisce la famiglia installata con lo stesso nome (quella privata viene disegnata come riquadri da libgdiplus).
            using (var installedFonts = new InstalledFontCollection())
            {
                foreach (var installed in installedFonts.Families)
                {
                    // Installed and private families are matched only by exact family name.
                    if (installed.Name == ff.Name)
                    {
                        // The private family and its collection are disposed only on this path.
                        // When the private family is returned, its collection is left open.
                        ff.Dispose();
                        pfc.Dispose();
                        return new FontFamily(installed.Name);
                    }
                }
            }

            return ff;
        }
    }
}
