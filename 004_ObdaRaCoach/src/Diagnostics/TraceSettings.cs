/*
 * Holds the application's trace switches as lazily created static instances; the class itself
 * can't be instantiated.
 */
using System.Diagnostics;

namespace ObdaRa.Coach.Diagnostics
{
  /// <summary>
  /// Definition of the trace switches to use
  /// </summary>
  public class TraceSettings
  {
    #region Static Fields

    static TraceSwitch m_frameSwitch;

    #endregion

    private TraceSettings()
    {
    }

    #region Static Properties

    public static TraceSwitch FrameSwitch
    {
      get
      {
        if (m_frameSwitch == null)
          m_frameSwitch = new TraceSwitch("FrameSwitch", "Application Framework");
        return m_frameSwitch;
      }
    }

    #endregion
  }
}
