/*
 * Writes a DataTable to a semicolon-separated text file whose first line holds the column names,
 * and reads such a file back into a DataTable. The file path is ruta + nombreArchivo, joined by
 * plain concatenation, so ruta must end with a path separator. Reading turns every field into
 * text, and a missing file shows a message and returns an empty table.
 */
using System;
using System.Linq;
using System.IO;
using System.Data;

namespace Despacho
{
    public class GestionDeArchivos
    {
        public static void GenerarArchivoDesconectado(DataTable tabla, String nombreArchivo, String ruta)
        {

            if (!Directory.Exists(ruta))
            {
                Directory.CreateDirectory(ruta);
            }
            // There is one slot per row plus slot 0 for the header. Slots start as null, and
            // concatenating onto null gives just the appended text, so no initial value is needed.
            String[] linea = new String[tabla.Rows.Count+1];
            for (int i = 0; i < tabla.Columns.Count; i++)
            {
                linea[0] = linea[0]+tabla.Columns[i].ColumnName;
                if(i != tabla.Columns.Count-1)
                {
                    linea[0] = linea[0] + ";";
                }
                
            }

            for (int i = 0; i < tabla.Rows.Count; i++)
            {
                for (int j = 0; j <= tabla.Columns.Count - 1 ; j++)
                {
                    // Values are trimmed but neither quoted nor escaped, so they must not contain
                    // ';' if LeerArchivo is to read them back column-aligned.
                    linea[i+1] = linea[i+1] + tabla.Rows[i][j].ToString().Trim();
                    if(j != tabla.Columns.Count - 1)
                    {
                        linea[i+1] = linea[i+1] + ";";
                    }
                    
                }
                
            }

            // An existing file is overwritten; the folder was created above so this write does not
            // fail for a missing directory.
            File.WriteAllLines(ruta + nombreArchivo, linea);

        }

        public static DataTable LeerArchivo(String nombreArchivo, String ruta)
        {
            DataTable tablaRetorno = new DataTable();
            if (File.Exists(ruta + nombreArchivo))
            {
                String[] texto = File.ReadAllLines(ruta + nombreArchivo);

                // The header line fixes the column count. Repeated header names make Columns.Add
                // throw, and an empty file makes texto[0] throw.
                for (int i = 0, max = texto[0].Split(';').Count(); i < max; i++)
                {
                    tablaRetorno.Columns.Add(texto[0].Split(';')[i]);
                }

                for (int i = 1; i < texto.Count(); i++)
                {
                    String[] lineaSplitted = texto[i].Split(';');
                    DataRow dr = tablaRetorno.NewRow();
                    // A line with fewer fields leaves the trailing columns DBNull; one with more
                    // fields makes dr[j] throw.
                    for (int j = 0; j < lineaSplitted.Count(); j++)
                    {
                        dr[j] = lineaSplitted[j];
                    }
                    tablaRetorno.Rows.Add(dr);
                }



            }
            else
            {
                System.Windows.Forms.MessageBox.Show(Despacho.Resources.Resources.mensajeNoExisteArchivo.ToString(), Despacho.Resources.Resources.sinConexion, System.Windows.Forms.MessageBoxButtons.OK);
            }
            return tablaRetorno;
        }
    }
}
