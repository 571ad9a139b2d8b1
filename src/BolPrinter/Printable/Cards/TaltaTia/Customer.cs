/*
 * Prints a staff card for one customer from the first row of PrintData. The constructor titles the
 * job from the row's ID. PrintPage downloads the customer's photo by id from the remote host into
 * a temp file and draws it if both the download and the load succeed. It then writes the name,
 * email and an id barcode beside the photo, and two fixed lines lower down. Any failure with the
 * photo is swallowed, so the card still prints without it.
 */
using System;
using System.Data;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Net;
using Ixrodex.BolUtils.BolPrinter.Helpers;
using Ixrodex.BolUtils.Printable;
using Ixrodex.BolUtils.Shared;

namespace Ixrodex.BolUtils.BolPrinter.Printable.Cards.TaltaTia
{
    public class Customer : Card
    {
        public Customer(PrintData printData, string backgroundImage) : base(printData, backgroundImage)
        {
            // A numeric ID is zero-padded to nine digits in the job title.
            string title = String.Format("Cards.TaltaTia.Customer.{0:000000000}", printData[0]["ID"]);
            SetTitle(title);
        }

        protected override void PrintPage(Object sender, System.Drawing.Printing.PrintPageEventArgs e)
        {
            base.SetGraphics(e.Graphics);

            string defaultFontFile = String.Format(@"./Resources/Fonts/{0}", FontLoader.DefaultTextFontFileName);
            // ottiene il nome del font a barre EAN del 100% da utilizzare
            string barCodeFontFile = String.Format(@"./Resources/Fonts/{0}", FontLoader.DefaultBarCodeFontFileName);

            // Crea la famiglia di font a partire dal file nella cartella dei font
            using (FontFamily defaultFont = FontLoader.LoadFontFamilyFromFile(defaultFontFile))
            using (FontFamily barCodeFont = FontLoader.LoadFontFamilyFromFile(barCodeFontFile))
            using (Font titoliFont1 = new Font(defaultFont, 3, FontStyle.Regular, GraphicsUnit.Millimeter))
            using (Font titoliFont2 = new Font(defaultFont, 5, FontStyle.Regular, GraphicsUnit.Millimeter))
            using (Font codiceFont = new Font(barCodeFont, 7, FontStyle.Regular, GraphicsUnit.Millimeter))
            {
                // Riga singola
                DataRow r = this.PrintData[0];

                // DataRow column lookup ignores case when the name is unambiguous, so "Id" here
                // and "ID" in the constructor can reach the same column.
                int id = Convert.ToInt32(r["Id"]);
                string nameSurname = String.Format("{0} {1}", r["Nome"], r["Cognome"]);
                string email = (string) r["Email"];
                // Eight-digit zero padding inside asterisks: id 123 gives "*00000123*".
                string barcode = String.Format("*{0:00000000}*", id);

                string downloadLink = String.Format("https://{0}/anag_foto/{1}.jpg", RemoteBolHelper.BolHost, id);
                // The same fixed file name is reused for every card, so each download overwrites
                // the previous photo.
                string tempFile = String.Format(@"{0}/{1}", ApplicationHelper.GetAppTempFolderPath(), "download.jpg");
                try
                {
                    using (WebClient webClient = new WebClient())
                    {
                        webClient.DownloadFile(downloadLink, tempFile);
                    }
                    // Image.FromFile keeps the file locked until the image is disposed; the using
                    // releases it so the next download can overwrite the file.
                    using (Bitmap img = (Bitmap)Image.FromFile(tempFile))
                        base.DrawImage(3.0f, 3.0f, 20.0f, 20.0f, 0, img);
                }
                catch
                {

                }

                base.DrawString(26.0f, 3.0f, 0, titoliFont2, null, nameSurname);
                base.DrawString(26.0f, 9.0f, 0, titoliFont1, null, email);
                // Il barcode dovrà essere di tipo LINE e stampare il codice personale
                base.DrawString(26.0f, 16.0f, 0, codiceFont, null, barcode);

                base.DrawString(3.0f, 37.0f, 0, titoliFont2, null, "Tessera per addetto ai lavori");
                base.DrawString(3.0f, 44.0f, 0, titoliFont2, null, "Campionato anno 2010 - 2011");
            }
        }
    }
}
