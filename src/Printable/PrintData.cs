using System;
using System.Data;

namespace Ixrodex.BolUtils.Printable
{
    /// <summary>
    /// Gestore dei dati da stampare, che consente di preparare un elenco di contenuti caricati
    /// mediante query su database.
    /// </summary>
    public class PrintData: IDisposable
    {
        /// <summary>
        /// Dati da stampare.
        /// </summary>
        private DataTable data;

        /// <summary>
        /// Costruttore di default: prepara l'array di dati da stampare in forma vuota.
        /// </summary>
        public PrintData()
        {
            this.data = new DataTable();
        }

        /// <summary>
        /// Distruttore dei dati di stampa.
        /// </summary>
        ~PrintData()
        {
            // False, because during finalization the contained DataTable may already have been
            // finalized.
            this.Dispose(false);
        }

        /// <summary>
        /// Consente di aggiungere un documento di dati da stampare alla classe.
        /// </summary>
        /// <param name="item">Dati da stampare.</param>
        public void Add(DataTable item)
        {
            //Prepara il documento principale nel caso sia ancora vuoto.
            if (this.data.Columns.Count == 0 && this.data.Rows.Count == 0)
            {
                // Clone copies only the schema, so the first table added sets the columns, and its
                // rows are then imported by the loop like any later table.
                this.data = item.Clone();
            }
            //Aggiunge il contenuto passato come argomento al documento corrente, effettuando la copia delle righe.
            foreach (DataRow currentRow in item.Rows)
            {
                // ImportRow copies values and row state into this table, leaving the source table
                // unchanged.
                this.data.ImportRow(currentRow);
            }
        }

        /// <summary>
        /// Riorganizza i record del documento corrente secondo l'ordinamento richiesto. Il formato di ordinamento deve
        /// essere conforme alla clausole "order by" del T-SQL.
        /// </summary>
        /// <param name="criteria">Critéri di ordinamento del documento corrente.</param>
        public void Sort(String criteria)
        {
            //Prepara un oggetto di vista con l'ordinamento e lo trasferisce nel documento.
            DataView view = this.data.DefaultView;
            view.Sort = criteria;
            // ToTable builds a new table with rows in the view's order, so later index access
            // follows the sort.
            DataTable sortedTable = view.ToTable();
            this.data = sortedTable;
        }

        /// <summary>
        /// Colonne del documento.
        /// </summary>
        public DataColumnCollection Columns
        {
            // This is the live collection of the current table; Add and Sort may swap in a new
            // table.
            get { return this.data.Columns; }
        }

        /// <summary>
        /// Numero di registri posseduti dal documento corrente.
        /// </summary>
        public Int32 Count
        {
            get { return this.data.Rows.Count; }
        }

        /// <summary>
        /// Record i-esimo del documento.
        /// </summary>
        public DataRow this[Int32 i]
        {
            get { return this.data.Rows[i]; }
        }

        /// <summary>
        /// Distrugge i dati gestiti dalla classe.
        /// </summary>
        /// <param name="managedToo">Se vero, distrugge le classi dati dalla classe.</param>
        protected void Dispose(Boolean managedToo)
        {
            if (managedToo)
            {
                //Classi
                if (this.data != null)
                {
                    this.data.Dispose();
                }
            }
        }

        /// <summary>
        /// Distrugge dati e classi gestite dalla classe.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            // Explicit disposal already released everything, so the finalizer need not run.
            GC.SuppressFinalize(this);
        }
    }
}
