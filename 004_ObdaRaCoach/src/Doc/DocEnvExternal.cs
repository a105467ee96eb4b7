/*
 * Document environment for a document stored in an external file. Relative file names resolve
 * against that file's folder, and symbols are looked up in symbol libraries exported next to it.
 * With an empty file name every translation returns its input unchanged. Streams are never
 * supplied, so callers fall back to the translated path.
 */
using System.IO;

using ObdaRa.Shared.Tools;
using ObdaRa.Shared.Utils;
using ObdaRa.Coach.Symbols;

namespace ObdaRa.Coach.Doc
{
  /// <summary>
  /// Environment for external docs that translate references to the document folder
  /// </summary>
  public class DocEnvExternal : IDocEnv
  {
    private string m_extFile = string.Empty;
    private const string m_exportSymCollName = "ExportSymLib.zip";

    private SymCollPool m_symCollPool;

    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="extFileName">The external file</param>
    public DocEnvExternal(string extFileName)
    {
      if (extFileName != null) m_extFile = extFileName;
    }

    /// <summary>
    /// Method for getting the external filename
    /// </summary>
    /// <param name="fileName">Filename</param>
    /// <returns></returns>
    public string TranslateFileName(string fileName)
    {
      if (m_extFile.Length == 0) return fileName;

      string directory = Path.GetDirectoryName(m_extFile);
      // For the file docs\plan.xml and the name pic.png this gives docs\pic.png; Path.Combine
      // returns an absolute fileName as it is.
      return Path.Combine(directory, fileName);
    }

    /// <summary>
    /// Method for getting the external file as a stream; always returns null
    /// </summary>
    /// <param name="fileName">Filename</param>
    /// <returns></returns>
    public Stream TranslateFileNameToStream(string fileName)
    {
      return null;
    }

    public Symbol TranslateSymbol(Symbol symbol)
    {
      if (m_extFile.Length == 0) return symbol;

      return ExternalSymCollPool.FindSymbol(symbol.SymCollId, symbol.Id);
    }
    
    public int TranslateCategory(int idCat)
    {
      return idCat;
    }

    public static string ExportSymCollName
    {
      get { return m_exportSymCollName; }
    }

    /// <summary>
    /// Built on first use: for docs\plan.xml it loads every file matching ExportSymLib*.zip in the
    /// folder docs\plan, and with no external file the pool stays empty.
    /// </summary>
    private SymCollPool ExternalSymCollPool
    {
      get
      {
        if (m_symCollPool == null)
        {
          m_symCollPool = new SymCollPool();
          if (m_extFile.Length > 0)
          {
            string directory = Path.GetDirectoryName(m_extFile);
            string symbolsFolder = Path.GetFileNameWithoutExtension(m_extFile);
            string symFolder = Path.Combine(directory, symbolsFolder);
            string pattern = Path.GetFileNameWithoutExtension(m_exportSymCollName) + '*' + Path.GetExtension(m_exportSymCollName);

            if (Directory.Exists(symFolder))
              m_symCollPool.LoadExternal(Directory.GetFiles(symFolder, pattern));
          }
        }
        return m_symCollPool;
      }
    }    
  }
}
