using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;
using System.Net;

namespace Ixrodex.BolUtils.Printable
{
    /// <summary>
    /// Semilavorato che consente di stampare dati su tessere laminate secondo uno specifico formato.
    /// </summary>
    public class Card: IDisposable
    {
        /// <summary>
        /// Larghezza tessera (mm).
        /// </summary>
        protected const Single DocWidth = 86.6F;
        /// <summary>
        /// Altezza tessera (mm).
        /// </summary>
        protected const Single DocHeight = 54.1F;
        /// <summary>
        /// Margine tessera (mm).
        /// </summary>
        protected const Single DocMargin = 2F;
        /// <summary>
        /// Dati da stampare.
        /// </summary>
        protected PrintData PrintData;
        /// <summary>
        /// Percorso immagine di sfondo.
        /// </summary>
        protected String BackgroundImagePath;
        /// <summary>
        /// Documento di stampa.
        /// </summary>
        protected PrintDocument Document;
        /// <summary>
        /// Contesto di disegno.
        /// </summary>
        private Graphics _Graphics;
        /// <summary>
        /// Interlinea.
        /// </summary>
        private Single _LineSpacing;
        /// <summary>
        /// Riga corrente.
        /// </summary>
        private Single _LinePosition;
        /// <summary>
        /// Informa se la classe corrente è stata distrutta.
        /// </summary>
        protected Boolean IsDisposed;

        /// <summary>
        /// Contesto di disegno.
        /// </summary>
        protected Graphics Graphics
        {
            get { return _Graphics; }
        }

        /// <summary>
        /// Interlinea.
        /// </summary>
        protected Single LineSpacing
        {
            get { return _LineSpacing; }
        }

        /// <summary>
        /// Riga corrente.
        /// </summary>
        protected Single LinePosition
        {
            get { return _LinePosition; }
        }

        /// <summary>
        /// Restituisce l'elenco dei numeri progressivi in forma testuale, per l'intervallo specificato.
        /// </summary>
        /// <param name="min">Estremo inferiore dell'intervallo di numeri.</param>
        /// <param name="max">Estremo superiore dell'intervallo di numeri.</param>
        /// <param name="repeatCount">Numero di volte che ciascun numero deve apparire di seguito.</param>
        /// <returns>Elenco dei numeri progressivi in forma testuale, per l'intervallo specificato.</returns>
        protected static String[] PrepareNumberedLabels(Int32 min, Int32 max, Int32 repeatCount)
        {
            // An inverted range is clamped to the single value min, so the result is never empty
            // while repeatCount is at least 1: (1, 0, 1) gives ["1"]. That is why a count of zero
            // passed straight through still shows one dot.
            if (max < min)
            {
                max = min;
            }
            // The capacity counts each number once; with repeatCount above 1 the list simply
            // grows: (2, 4, 2) gives 2, 2, 3, 3, 4, 4. A repeatCount of zero or less yields an
            // empty array.
            List<String> result = new List<String>(max - min + 1);
            for (Int32 i = min; i <= max; i++)
            {
                for (Int32 q = 0; q < repeatCount; q++)
                {
                    result.Add(i.ToString());
                }
            }
            return result.ToArray();
        }

        /// <summary>
        /// Restituisce l'elenco dei numeri progressivi in forma testuale, per l'intervallo specificato,
        /// ciascuno una sola volta.
        /// </summary>
        /// <param name="min">Estremo inferiore dell'intervallo di numeri.</param>
        /// <param name="max">Estremo superiore dell'intervallo di numeri.</param>
        /// <returns>Elenco dei numeri progressivi in forma testuale, per l'intervallo specificato.</returns>
        protected static String[] PrepareNumberedLabels(Int32 min, Int32 max)
        {
            return PrepareNumberedLabels(min, max, 1);
        }

        /// <summary>
        /// Inizializza le proprietà del documento di stampa.
        /// </summary>
        private void CreateAndInitializePrintDocument()
        {
            // Page size and margins use the same millimetre conversion as the drawing methods, so
            // the 86.6 × 54.1 mm card and its 2 mm margin match the coordinates passed to them.
            Int32 docWidth = (Int32)FontLoader.MillimetersToNative(DocWidth);
            Int32 docHeight = (Int32)FontLoader.MillimetersToNative(DocHeight);
            Int32 docMargin = (Int32)FontLoader.MillimetersToNative(DocMargin);
            Document = new PrintDocument();
            // This is only the default; Print overwrites it with the caller's choice on every
            // call.
            Document.DefaultPageSettings.Landscape = true;
            Document.DefaultPageSettings.PaperSize = new PaperSize("Tessera", docWidth, docHeight);
            Document.DefaultPageSettings.Margins.Top = docMargin;
            Document.DefaultPageSettings.Margins.Left = docMargin;
            Document.DefaultPageSettings.Margins.Bottom = docMargin;
            Document.DefaultPageSettings.Margins.Right = docMargin;
            // The virtual PrintPage is bound once here; subclasses draw by overriding it.
            Document.PrintPage += new PrintPageEventHandler(this.PrintPage);
        }

        /// <summary>
        /// Non utilizzare il costruttore di default: devole istanziare esplicitamente la classe.
        /// </summary>
        private Card()
        {
        }

        /// <summary>
        /// Costruttore che inizializza il documento di stampa.
        /// </summary>
        /// <param name="printData">Il contenuto, in forma testuale, da stampare.</param>
        /// <param name="backgroundImagePath">Percorso dell'immagine di sfondo.</param>
        public Card(PrintData printData, String backgroundImagePath)
        {
            //Imposta le proprietà del documento.
            this.SetGraphics(null);
            // Graphics stays null until a page event supplies one, and every drawing or
            // line-position call before that throws. Line spacing is 1 mm until a subclass sets
            // its own.
            this._LinePosition = 0F;
            this._LineSpacing = 1F;
            // The document must exist before subclass constructors run, since they call SetTitle,
            // which writes Document.DocumentName.
            CreateAndInitializePrintDocument();
            this.PrintData = printData;
            this.BackgroundImagePath = backgroundImagePath;
            this.IsDisposed = false;
        }

        /// <summary>
        /// Distruttore della classe.
        /// </summary>
        ~Card()
        {
            // From the finalizer only the disposed flag is set; Document, PrintData and Graphics
            // may already have been finalized, so they are left alone.
            Dispose(false);
        }

        /// <summary>
        /// Distrugge i dati gestiti dalla classe.
        /// </summary>
        /// <param name="managedToo">Se vero, distrugge le classi dati dalla classe.</param>
        protected void Dispose(Boolean managedToo)
        {
            // Releases the owned objects. Graphics is whichever object was last passed in through
            // SetGraphics.
            if (managedToo)
            {
                //Classi
                if (this.Document != null)
                {
                    this.Document.Dispose();
                }
                if (this.PrintData != null)
                {
                    this.PrintData.Dispose();
                }
                //Dati
                if (!String.IsNullOrEmpty(this.BackgroundImagePath))
                {
                    this.BackgroundImagePath = "";
                }
                //Disegno
                if (this.Graphics != null)
                {
                    this.Graphics.Dispose();
                }
            }
            //Stato
            this.IsDisposed = true;
        }

        /// <summary>
        /// Distrugge dati e classi gestite dalla classe.
        /// </summary>
        public void Dispose()
        {
            // Suppressing finalization after a full dispose stops the finalizer from running
            // Dispose(false) later.
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Verifica la disponibilità del dispositivo di disegno.
        /// </summary>
        private void CheckGraphicsDeviceExistence()
        {
            // Guard for every drawing and positioning call: they are valid only inside a page
            // event, after SetGraphics.
            if (this.Graphics == null)
            {
                throw new Exception("Prima di utilizzare le funzioni di disegno, si deve impostare " +
                    "l'oggetto graphics mediante SetGraphics(Graphics).");
            }
        }

        /// <summary>
        /// Imposta l'intestazione del documento.
        /// </summary>
        /// <param name="value">Campo di testo utilizzato come intestazione del documento.</param>
        protected void SetTitle(String value)
        {
            // Sets the print job name; subclass constructors call it after the base constructor
            // has created Document.
            this.Document.DocumentName = value;
        }

        /// <summary>
        /// Imposta il dispositivo di disegno del documento.
        /// </summary>
        /// <param name="value">Dispositivo di disegno utilizzato per definire il documento.</param>
        protected void SetGraphics(Graphics value)
        {
            // Null is accepted; every drawing call then throws until a real Graphics is set.
            this._Graphics = value;
        }

        /// <summary>
        /// Imposta la riga corrente.
        /// </summary>
        /// <param name="value">Posizione della riga corrente.</param>
        protected void SetLinePosition(Single value)
        {
            this.CheckGraphicsDeviceExistence();
            this._LinePosition = value;
        }

        /// <summary>
        /// Aggiunge un valore alla riga corrente.
        /// </summary>
        /// <param name="value">Posizione della riga corrente.</param>
        protected void AddLinePosition(Single value)
        {
            this.CheckGraphicsDeviceExistence();
            // A relative move, e.g. 4.9 mm plus 1.2 mm gives 6.1 mm; it goes through
            // SetLinePosition, so the same graphics check applies.
            this.SetLinePosition(this.LinePosition + value);
        }

        /// <summary>
        /// Imposta l'interlinea.
        /// </summary>
        /// <param name="value">Valore dell'interlinea.</param>
        protected void SetLineSpacing(Single value)
        {
            this.CheckGraphicsDeviceExistence();
            this._LineSpacing = value;
        }

        /// <summary>
        /// Consente di disegnare una linea specifica per l'applicazione, nel documento corrente.
        /// </summary>
        /// <param name="x">Coordinata X dell'origine della linea (mm).</param>
        /// <param name="y">Coordinata Y dell'origine della linea (mm).</param>
        /// <param name="length">Lunghezza della linea (mm).</param>
        /// <param name="angle">Angolazione della linea (gradi).</param>
        protected void DrawLine(Single x, Single y, Single length, Single angle)
        {
            this.CheckGraphicsDeviceExistence();
            //Effettua la conversione delle quote.
            Single nativeX = FontLoader.MillimetersToNative(x);
            Single nativeY = FontLoader.MillimetersToNative(y);
            Single nativeLength = FontLoader.MillimetersToNative(length);
            //Disegna la linea nel punto opportuno all'interno del documento.
            this.Graphics.ResetTransform();
            // The transform is reset before and after each shape, so every call works in absolute
            // page coordinates and leaves no translation or rotation for the next one; rotation
            // turns around the start point (x, y).
            this.Graphics.TranslateTransform(nativeX, nativeY);
            this.Graphics.RotateTransform(angle);
            this.Graphics.DrawLine(Pens.Black, 0F, 0F, nativeLength, 0F);
            this.Graphics.ResetTransform();
        }

        /// <summary>
        /// Consente di disegnare una linea orizzontale specifica per l'applicazione, nel documento corrente.
        /// </summary>
        /// <param name="x">Coordinata X dell'origine della linea (mm).</param>
        /// <param name="y">Coordinata Y dell'origine della linea (mm).</param>
        /// <param name="length">Lunghezza della linea (mm).</param>
        protected void DrawLine(Single x, Single y, Single length)
        {
            this.DrawLine(x, y, length, 0F);
        }

        /// <summary>
        /// Consente di disegnare una stringa specifica per l'applicazione utilizzando la formattazione indicata,
        /// nel documento corrente.
        /// </summary>
        /// <param name="x">Coordinata X della stringa (mm).</param>
        /// <param name="y">Coordinata Y della stringa (mm).</param>
        /// <param name="angle">Angolazione della stringa (gradi).</param>
        /// <param name="font">Carattere utilizzato per il disegno della stringa.</param>
        /// <param name="stringFormat">Formato di testo al quale l'oggetto è sottoposto.</param>
        /// <param name="stringData">Stringa da disegnare.</param>
        protected void DrawString(Single x, Single y, Single angle, Font font, String stringFormat, Object stringData)
        {
            //Formatta il valore della chiave di configurazione per l'inserimento dei dati di testo.
            String nativeStringFormat = string.IsNullOrEmpty(stringFormat) ? "{0}" : stringFormat;
            // A null or empty format becomes "{0}", so the data prints as its plain string form;
            // braces in a non-empty format are parsed by String.Format.
            String nativeStringData = String.Format(nativeStringFormat, stringData);
            //Disegna la stringa.
            this.DrawString(x, y, angle, font, nativeStringData);
        }

        /// <summary>
        /// Consente di disegnare una stringa specifica per l'applicazione nel documento corrente.
        /// </summary>
        /// <param name="x">Coordinata X della stringa (mm).</param>
        /// <param name="y">Coordinata Y della stringa (mm).</param>
        /// <param name="angle">Angolazione della stringa (gradi).</param>
        /// <param name="font">Carattere utilizzato per il disegno della stringa.</param>
        /// <param name="stringData">Stringa da disegnare.</param>
        protected void DrawString(Single x, Single y, Single angle, Font font, String stringData)
        {
            this.CheckGraphicsDeviceExistence();
            //Effettua la conversione delle quote.
            Single nativeX = FontLoader.MillimetersToNative(x);
            Single nativeY = FontLoader.MillimetersToNative(y);
            //Seleziona una brush opportunamente trasformabile.
            Brush brush = Brushes.Black;
            //Disegna la stringa nel punto opportuno all'interno del documento.
            this.Graphics.ResetTransform();
            // Drawing at the translated origin makes the rotation turn the text around its
            // top-left corner (x, y).
            this.Graphics.TranslateTransform(nativeX, nativeY);
            this.Graphics.RotateTransform(angle);
            this.Graphics.DrawString(stringData, font, brush, 0F, 0F);
            // Afterwards LinePosition advances by font size plus line spacing, whatever y was
            // passed: a 2 mm font with 0.4 spacing moves it 2.4 mm. The size is added as
            // millimetres, which matches only fonts created with GraphicsUnit.Millimeter.
            this.Graphics.ResetTransform();
            //Incrementa la linea.
            this.SetLinePosition(this.LinePosition + font.Size + this.LineSpacing);
        }

        /// <summary>
        /// Consente di stampare un certo numero di cerchi prodotti utilizzando le dimensioni specificate,
        /// con l'ausilio di un array di stringhe.
        /// </summary>
        /// <param name="x">Coordinata X dell'origine dell'array di cerchi (mm).</param>
        /// <param name="y">Coordinata Y dell'origine dell'array di cerchi (mm).</param>
        /// <param name="diameter">Diametro dei cerchi (mm).</param>
        /// <param name="fillDots">Informa se i cerchi devono essere pieni o come contorni (se falso).</param>
        /// <param name="content">Array di stringhe, ciascuna contenuta in un cerchio.</param>
        /// <param name="arrayWidth">Larghezza dell'array di cerchi (mm).</param>
        /// <param name="angle">Angolazione del disegno di cerchi (gradi).</param>
        /// <param name="forcedSpan">Imposta forzatamente l'intervallo di disegno dei cerchi (mm).</param>
        protected Single DrawDotsArray(Single x, Single y, Single diameter, Boolean fillDots,
            String[] content, Single arrayWidth, Single angle, Single forcedSpan)
        {
            this.CheckGraphicsDeviceExistence();
            //Decodifica alcuni dati e effettua la conversione delle quote.
            Int32 labelCount = content.Length;
            // Without a forced span the width is shared evenly: 76 mm over 11 labels gives about
            // 6.91 mm per dot. An empty content array divides by zero in float arithmetic, the
            // span becomes infinite, and the loop draws nothing.
            Single span = forcedSpan > 0F ? forcedSpan : arrayWidth / labelCount;
            Single nativeX = FontLoader.MillimetersToNative(x);
            Single nativeY = FontLoader.MillimetersToNative(y);
            Single nativeDiameter = FontLoader.MillimetersToNative(diameter);
            Single nativeSpan = FontLoader.MillimetersToNative(span);
            // This margin centres each dot in its slot: (6.91 − 3) / 2 ≈ 1.95 mm before
            // conversion. With 20 labels the slot is 3.8 mm and the margin 0.4 mm; once labels
            // outnumber arrayWidth / diameter the margin turns negative and the dots overlap.
            Single nativeCentering = (nativeSpan - nativeDiameter) / 2F;
            Single centeringX; Single centeringY;
            // The margin is applied only at multiples of 90 degrees; at any other angle the dots
            // get no centring offset.
            if (angle == 0F || angle == 180F)
            {
                centeringX = nativeCentering;
                centeringY = 0F;
            }
            else if (angle == 90F || angle == 270F)
            {
                centeringX = 0F;
                centeringY = nativeCentering;
            }
            else
            {
                centeringX = 0F;
                centeringY = 0F;
            }
            //Disegna i cerchi nei punti opportuni all'interno del documento.
            this.Graphics.ResetTransform();
            this.Graphics.TranslateTransform(nativeX, nativeY);
            this.Graphics.RotateTransform(angle);
            //Estrae il carattere a passo fisso da utilizzare.
            String fontFilePath = String.Format("./Resources/Fonts/{0}", FontLoader.DefaultTextFontFileName);
            // The label font is loaded once per call and disposed at the end, not once per dot.
            using (FontFamily ff = FontLoader.LoadFontFamilyFromFile(fontFilePath))
            {
                using (Font f = new Font(ff, 1.5F, FontStyle.Regular, GraphicsUnit.Millimeter))
                {
                    //Disegna i cerchi.
                    for (Int32 i = 0; i < labelCount; i++)
                    {
                        if (fillDots)
                        {
                            //Disegna cerchi pieni.
                            this.Graphics.FillEllipse(Brushes.Black, centeringX, centeringY, nativeDiameter, nativeDiameter);
                        }
                        else
                        {
                            //Disegna cerchi vuoti.
                            String label = content[i];
                            // Each character of the label adds one font size to the leftward
                            // shift, so longer labels start further left.
                            Single stringX = nativeDiameter / 2 - f.Size * (1 + label.Length) + centeringX;
                            Single stringY = nativeDiameter / 2 - f.Size * 2 + centeringY;
                            this.Graphics.DrawEllipse(Pens.Black, centeringX, centeringY, nativeDiameter, nativeDiameter);
                            this.Graphics.DrawString(label, f, Brushes.Black, stringX, stringY);
                        }
                        //Trasla orizzontalmente fra un cerchio e l'altro.
                        this.Graphics.TranslateTransform(nativeSpan, 0F);
                    }
                }
            }
            // The per-dot translations accumulate, so this reset is needed before any later
            // drawing.
            this.Graphics.ResetTransform();
            //Restituisce l'intervallo utilizzato nel disegno dei cerchi.
            return span;
        }

        /// <summary>
        /// Consente di disegnare un'immagine specifica per l'applicazione, nel documento corrente.
        /// </summary>
        /// <param name="x">Coordinata X dell'immagine (mm).</param>
        /// <param name="y">Coordinata Y dell'immagine (mm).</param>
        /// <param name="width">Larghezza dell'immagine (mm).</param>
        /// <param name="height">Altezza dell'immagine (mm).</param>
        /// <param name="angle">Angolazione dell'immagine (gradi).</param>
        /// <param name="image">Immagine da disegnare.</param>
        protected void DrawImage(Single x, Single y, Single width, Single height, Single angle, Image image)
        {
            this.CheckGraphicsDeviceExistence();
            this.Graphics.ResetTransform();
            // The image is stretched to exactly width × height mm; its aspect ratio is not
            // preserved.
            this.Graphics.TranslateTransform(FontLoader.MillimetersToNative(x), FontLoader.MillimetersToNative(y));
            this.Graphics.RotateTransform(angle);
            this.Graphics.DrawImage(image, 0F, 0F, FontLoader.MillimetersToNative(width), FontLoader.MillimetersToNative(height));
            this.Graphics.ResetTransform();
        }

        /// <summary>
        /// Consente di inserire un QR Code informativo per l'utente, utilizzando le dimensioni specificate.
        /// </summary>
        /// <param name="x">Coordinata X del QR Code (mm).</param>
        /// <param name="y">Coordinata Y del QR code (mm).</param>
        /// <param name="width">Larghezza del QR Code (mm).</param>
        /// <param name="height">Altezza del QR Code (mm).</param>
        /// <param name="angle">Angolazione del QR Code (gradi).</param>
        /// <param name="value">Dati da codificare nel QR Code.</param>
        protected void DrawQrCode(Single x, Single y, Single width, Single height, Single angle, String value)
        {
            //Restituisce un bitmap corrispondente al QR Code richiesto.
            using (Bitmap qrCode = CreateQrCodeImage(value))
            {
                //Se la generazione del QR Code è fallita, termina l'esecuzione del metodo.
                if (qrCode == null)
                {
                    // A failed QR generation leaves the area blank; no error reaches the page
                    // handler.
                    return;
                }
                //Disegna il QR Code nel documento secondo le specifiche volute.
                this.DrawImage(x, y, width, height, angle, qrCode);
            }
        }

        /// <summary>
        /// Metodo per il disegno della pagina.
        /// </summary>
        /// <param name="sender">Mittente.</param>
        /// <param name="e">Argomenti.</param>
        protected virtual void PrintPage(Object sender, PrintPageEventArgs e)
        {
        }

        /// <summary>
        /// Consente di avviare la stampa di una serie di oggetti sul supporto tessera, nell'orientamento e
        /// nella stampante specificati, utilizzando i dati attualmente contenuti nell'oggetto corrente.
        /// </summary>
        /// <param name="printerName">Stampante da utilizzare per la stampa del documento.</param>
        /// <param name="useLandscapeOrientation">Impostazione del parametro landscape.</param>
        public void Print(String printerName, Boolean useLandscapeOrientation)
        {
            // Overrides the landscape default set at construction. Document.Print raises
            // PrintPage, so the page is drawn from within this call.
            this.Document.DefaultPageSettings.Landscape = useLandscapeOrientation;
            this.Document.PrinterSettings.PrinterName = printerName;
            this.Document.Print();
        }

        /// <summary>
        /// Consente di generare un oggetto Bitmap che riporta un QR code informativo per l'utente. Il dato viene
        /// recuperato da server terzi.
        /// </summary>
        /// <param name="value">Valore informativo da codificare in QR Code.</param>
        /// <returns>Oggetto Bitmap generato a partire dal dato informativo, se la generazione va a buon fine.
        /// Se la generazione fallisce, restiuisce il valore null.</returns>
        private Bitmap CreateQrCodeImage(String value)
        {
            //Recupera il percorso dell'immagine del QR Code utilizzata per il documento corrente.
            try
            {
                //Prepara l'URL dell'immagine da recuperare da server terzi.
                String QRCODE_PATTERN = System.Configuration.ConfigurationManager.AppSettings["BolPrinter:QrCodeUrlPattern"];
                // The configured pattern takes the URL-escaped value as {0}, and a null value
                // becomes an empty string. A missing setting makes String.Format throw, which the
                // catch below turns into null.
                String qrCodeApiUrl = String.Format(QRCODE_PATTERN, Uri.EscapeDataString(value ?? String.Empty));
                //Ottiene da stream il percorso di accesso all'immagine da ottenere da parte del sistema (il servizio
                //QR Code produce un file strutturato in maniera differente dal comune percorso-file).
                String path;
                // The service answers with text holding the image address, not with the image
                // itself, and a second request fetches the image. Both requests happen during page
                // rendering, once per DrawQrCode call.
                using (var qrCodeApiResponseStream = WebRequest.Create(qrCodeApiUrl).GetResponse().GetResponseStream())
                {
                    using (var streamReader = new System.IO.StreamReader(qrCodeApiResponseStream))
                    {
                        path = streamReader.ReadToEnd();
                    }
                }
                //Accetta soltanto indirizzi web assoluti (http o https) come percorso dell'immagine.
                Uri imageUri;
                // Anything other than an absolute http or https address is rejected, so other
                // schemes such as file paths are never opened.
                if (!Uri.TryCreate(path.Trim(), UriKind.Absolute, out imageUri) ||
                    (imageUri.Scheme != Uri.UriSchemeHttp && imageUri.Scheme != Uri.UriSchemeHttps))
                {
                    return null;
                }
                //Apre il percorso con WebRequest e restituisce l'oggetto Bitmap desiderato.
                WebRequest imageRequest = WebRequest.Create(imageUri);
                //Copia l'immagine e chiude la risposta, che altrimenti terrebbe occupata la connessione al server.
                using (WebResponse imageResponse = imageRequest.GetResponse())
                using (Bitmap image = new Bitmap(imageResponse.GetResponseStream()))
                {
                    // A Bitmap built from a stream needs that stream for its whole life; copying
                    // it lets the response close here while the caller keeps a bitmap that no
                    // longer depends on the connection.
                    return new Bitmap(image);
                }
            }
            catch
            {
                // Any failure, whether configuration, network, address parsing or image decoding,
                // is reported only as null.
                return null;
            }
        }
    }
}
