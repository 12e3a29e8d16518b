using System;
using System.Management; //WMI

namespace Rendatro.WinServices {

  /// <summary>
  /// Wynik wywołania metody WMI.
  /// </summary>
  public class WmiMethodResult {
    private ManagementStatus status;
    private MethodReturnValue returnValue;
    private Exception error;

    public WmiMethodResult()
      : this(ManagementStatus.NoError, MethodReturnValue.Success) { }

    public WmiMethodResult(ManagementStatus status, MethodReturnValue returnValue) {
      Status = status;
      ReturnValue = returnValue;
    }

    /// <summary>
    /// Status zarządzania WMI.
    /// </summary>
    public ManagementStatus Status {
      get { return status; }
      internal set { status = value; }
    }

    /// <summary>
    /// Wartość zwrócona przez metodę.
    /// </summary>
    public MethodReturnValue ReturnValue {
      get { return returnValue; }
      internal set { returnValue = value; }
    }

    /// <summary>
    /// Wyjątek, który wystąpił podczas wywołania.
    /// </summary>
    public Exception Error {
      get { return error; }
      internal set { error = value; }
    }

    /// <summary>
    /// True jeśli wywołanie się udało.
    /// </summary>
    public bool IsOK {
      get {
        // A call counts as successful only when the method returned Success and WMI reported no
        // management error; the default constructor starts out in this successful state.
        return ReturnValue == MethodReturnValue.Success && Status == ManagementStatus.NoError;
      }
    }
  }
}
