/*
 * Wraps one Windows service for use in property grids. The constructor resolves the name and
 * starts a background watcher thread that polls the service's status. Control and query members
 * forward to a ServiceController. The watcher uses its own controller and updates the shared state
 * object under syncRoot, raising StateChanged on each change; most failures from control, query,
 * Win32Service and registry calls are caught, passed to ServiceException, and turned into a false,
 * null or zero result. Start-mode and display-name changes go through Win32Service only when the
 * type-load check allowed it, while the description is written to the registry directly. The
 * nested SvcInstaller installs or removes the service with a TransactedInstaller and then rewrites
 * ImagePath; Close, or Dispose, stops the watcher before closing the controller.
 */
using System;
using System.Net.NetworkInformation;
using System.ComponentModel;
using System.IO;
using System.ServiceProcess;
using System.Configuration.Install;
using System.Collections;
using System.Runtime.InteropServices;
using System.Diagnostics;
using System.Data.OleDb;
using System.Security.Principal;
using System.Threading;
using System.Security;
using System.Security.Permissions;
using System.Security.Cryptography.X509Certificates;
using Rendatro.Design;
using System.Security.Cryptography;
using Rendatro.Localization;

namespace Rendatro.WinServices {
  /// <summary>
  /// Close and IDisposable.Dispose do the same work: they stop the watcher thread and close the
  /// shared controller, so one of them must be called for the watcher thread to end before the
  /// process does.
  /// </summary>
  [DefaultProperty("ServiceName")]
  public class ServiceManager : IDisposable {
    #region internals

    private const string CAT_CONTROLLER = "Controller";
    private const string CAT_INSTALLER = "Installer";
    private const string CAT_INFORMATION = "Information";

    /// <summary>
    /// Set from the constructor argument; when the service exists it is replaced by the
    /// controller's real service name, so a display name given by the caller becomes the key name
    /// here.
    /// </summary>
    internal readonly string serviceName; //nazwa usługi

    /// <summary>
    /// Shared by the Can*, Status and command members; the watcher thread never touches it and
    /// polls through a controller of its own.
    /// </summary>
    private ServiceController controller;         //kontrolowanie stanu
    /// <summary>
    /// Last state seen by the watcher. It is written only while syncRoot is held and is handed out
    /// by reference to StateChanged handlers and the State property.
    /// </summary>
    private ServiceStateEventArgs serviceState;   //stan usługi
    private object syncRoot;                      //do synchronizacji danych przesyłanych od wątku
    /// <summary>
    /// Null until WatchService is first set to true; it is replaced whenever monitoring is
    /// restarted after the thread has stopped.
    /// </summary>
    private Thread threadWatcher;                 //wątek monitorowania stanu

    /// <summary>
    /// Evaluated once per application domain in the static constructor, so later changes in WMI
    /// availability or rights are not seen.
    /// </summary>
    private static bool isAvailableWmi;    //czy można użyć WMI

    private SvcInstaller installer;

    #endregion


    #region static

    static ServiceManager() {
            // Both conditions must hold: WMI must be present and this process must have access
            // rights; otherwise every WMI-gated member returns its fallback.
            isAvailableWmi = Win32Service.IsAvailableWmiService() && Win32Service.HasAccessRights();
    }

    #endregion


    #region constructors

    /// <summary>
    /// Shortest form: no path or commands, display name equal to the service name, automatic start,
    /// LocalSystem account. Path and commands are needed only if Installer.Install is called later.
    /// </summary>
    public ServiceManager(String serviceName)
             : this(serviceName, null, null, serviceName, null, ServiceStartMode.Automatic, ServiceAccount.LocalSystem, null, null) { }

    public ServiceManager(String serviceName, String path, String commands)
             : this(serviceName, path, commands, serviceName, null, ServiceStartMode.Automatic, ServiceAccount.LocalSystem, null, null) { }

       
    /// <summary>
    /// Runs as LocalSystem with no username or password; pass those to the full constructor for any
    /// other account.
    /// </summary>
    public ServiceManager(String serviceName, String path, String commands, String displayName, String description, ServiceStartMode startType)
             :this(  serviceName,   path ,   commands,   displayName,  description,   startType,   ServiceAccount.LocalSystem, null, null ){}

    public ServiceManager(string serviceName, string path, string commands, string displayName, string description, ServiceStartMode startType, ServiceAccount serviceAccount, string username, string password) {
            // Throws for null, empty, names over 80 characters or names containing a slash or
            // backslash, before anything is opened.
            ValidServiceName(serviceName, true);
            this.serviceName = serviceName;
            // A controller returned here was confirmed to exist by reading Status; for a missing
            // service a plain controller is created so the control members still have a target,
            // and the given name is kept.
            controller = TryGetServiceController(serviceName);
            if (controller == null)
                controller = new ServiceController(serviceName);
            else
                this.serviceName = controller.ServiceName;

            syncRoot = new Object();
            serviceState = new ServiceStateEventArgs();
            // The installer gets the resolved name, so installing or uninstalling acts on the same
            // service this manager controls.
            installer = new SvcInstaller(this, this.serviceName, path, commands, displayName, description, startType, serviceAccount, username, password);
            // Monitoring starts as soon as the object is built, and StateChanged may fire on the
            // first poll if the found state differs from the freshly created state object.
            WatchService = true;
        }
       

    #endregion




    [LocalizedCategory(CAT_INFORMATION), LocalizedDescription("True jeśli WMI jest aktywne i mam prawa dostępu"), LocalizedDisplayName("IsAvailableWMI")]
    public static bool IsAvailableWMI {
      get {
        return isAvailableWmi;
      }
    }


     
    [LocalizedCategory(CAT_INSTALLER), LocalizedDisplayName("Installer"), LocalizedDescription("Obiekt umozliwiajacy instalacje i deinstalacje uslugi.")]
    public SvcInstaller Installer{
        get {return installer;}
    }

    [LocalizedCategory(CAT_INFORMATION), LocalizedDisplayName("WatchService"), LocalizedDescription("Pobierz lub ustaw stan monitorowania usługi.")]
    public bool WatchService
    {
        // Reads true only while the watcher thread is alive; a watcher that stopped after an
        // exception reads false even though it was never switched off.
        get { return threadWatcher != null && threadWatcher.IsAlive; }
        set {
            if (value == true)
            {
                // A thread in the Unstarted or Stopped state cannot be reused, so a new one is
                // created; a running thread is left alone, which makes repeated true assignments
                // harmless.
                if (threadWatcher == null || (threadWatcher.ThreadState & (System.Threading.ThreadState.Unstarted | System.Threading.ThreadState.Stopped)) != 0)
                {
                    threadWatcher = new Thread(new ThreadStart(ServiceWatchingThread));
                    // A background thread does not keep the process alive if Close is never
                    // called.
                    threadWatcher.IsBackground = true;
                    threadWatcher.Name = "ServiceMonitoring";
                    threadWatcher.Start();
                }
            }
            else
            {
                if (threadWatcher != null && threadWatcher.IsAlive == true)
                {
                    // Abort raises ThreadAbortException inside the watcher, which logs it and
                    // closes its controller in the finally block; Join waits for that cleanup
                    // before the setter returns.
                    threadWatcher.Abort();
                    threadWatcher.Join();
                }
            }
        }
    }

    /// <summary>
    /// Polls the service in a loop, one pass at a time: it takes a fresh reading, compares it with
    /// the shared state under syncRoot, copies any change in, and raises StateChanged after
    /// releasing the lock. It exits only through an exception.
    /// </summary>
    private void ServiceWatchingThread()
    {
        ServiceStateEventArgs lp = new ServiceStateEventArgs();
        // Uses a separate controller so this thread never shares the main controller's cached data
        // with caller threads.
        ServiceController spController = new ServiceController(this.serviceName);
        bool fChangeState = false;


        try
        {
            while (true)
            {
                try
                {
                    Monitor.Enter(syncRoot);

                    // The local snapshot is reset on every pass, so a read that fails below
                    // reports the service as absent with status 0 instead of keeping the previous
                    // reading.
                    lp.Exists = false;
                    lp.Status = (ServiceControllerStatus)0;
                    fChangeState = false;

                    // ServiceController caches status, so without Refresh every pass would see the
                    // first value read.
                    spController.Refresh();
                    try
                    {
                        // Reading Status throws when the service does not exist, which skips the
                        // next line and leaves Exists false; the catch below swallows that so the
                        // loop keeps polling.
                        lp.Status = spController.Status;
                        lp.Exists = true;
                    }
                    catch (Exception ex)
                    {
                        Exception dump = ex;
                    }

                    // Only a change in existence or status raises the event; unchanged passes do
                    // nothing, so handlers fire once per transition rather than every 250 ms.
                    if (serviceState.Exists != lp.Exists || serviceState.Status != lp.Status)
                    {
                        serviceState.Exists = lp.Exists;
                        serviceState.Status = lp.Status;
                        fChangeState = true;
                    }
                }
                finally
                {
                    Monitor.Exit(syncRoot);
                }

                // Raised after the lock is released, so the lock is not held while handlers are
                // queued.
                if (fChangeState)
                    OnStateChanged();

                // Polls every 250 ms while the service exists and every 1000 ms while it is
                // absent, e.g. waiting for an install to appear.
                Thread.Sleep(serviceState.Exists ? 250 : 1000);
            }
        }
        catch (ThreadAbortException)
        {
            // This is the normal exit when WatchService is set to false; it is written to the
            // event log with the local time.
            Debug.Print("ServiceMonitoringThread.ThreadAbortException");
            EventLog.WriteEntry("ServiceManager.ServiceMonitoringThread", DateTime.Now.ToLongTimeString() + " - ThreadAbortException");
        }
        catch (Win32Exception ex)
        {
            // Win32Exception is passed to ServiceException handlers, which run synchronously on
            // this watcher thread; the loop has already ended, so monitoring stops here.
            Debug.Print("ServiceMonitoringThread.Exception: {0}", ex.ToString());
            OnServiceException(ex);
        }
        catch (Exception ex)
        {
            // Any other exception also ends monitoring but is only logged, not raised as an event.
            Debug.Print("ServiceMonitoringThread.Exception: {0}", ex.ToString());
            EventLog.WriteEntry("ServiceManager.ServiceMonitoringThread", DateTime.Now.ToLongTimeString() + " - Exception: " + ex.ToString());
        }
        finally
        {
            // Runs on every exit path, including abort, so the watcher's own controller is always
            // released.
            spController.Close();
        }

    }


    #region events

    private EventHandler<ServiceStateEventArgs> stateChanged;
    /// <summary>
    /// The accessors need no lock: each one builds a new delegate list and stores it only if the
    /// field still holds the list it started from.
    /// </summary>
    public event EventHandler<ServiceStateEventArgs> StateChanged {
      add {
        EventHandler<ServiceStateEventArgs> fCompare;
        EventHandler<ServiceStateEventArgs> fComparand;
        fCompare = stateChanged;
        do {
          fComparand = fCompare;
          // CompareExchange returns the value actually found; if another thread changed the field
          // in between, the loop retries with that newer list, so no concurrent subscription is
          // lost.
          fCompare = Interlocked.CompareExchange(ref stateChanged, (EventHandler<ServiceStateEventArgs>)Delegate.Combine(fComparand, value), fComparand);
        } while (fCompare != fComparand);
      }
      remove {
        EventHandler<ServiceStateEventArgs> fCompare;
        EventHandler<ServiceStateEventArgs> fComparand;
        fCompare = stateChanged;
        do {
          fComparand = fCompare;
          // Same retry scheme for removal; removing a handler that was never added leaves the list
          // unchanged and the loop ends after one pass.
          fCompare = Interlocked.CompareExchange(ref stateChanged, (EventHandler<ServiceStateEventArgs>)Delegate.Remove(fComparand, value), fComparand);
        } while (fCompare != fComparand);
      }
    }
    private EventHandler<ServiceExceptionEventArgs> serviceException;
    public event EventHandler<ServiceExceptionEventArgs> ServiceException {
      add {
        EventHandler<ServiceExceptionEventArgs> fCompare;
        EventHandler<ServiceExceptionEventArgs> fComparand;
        fCompare = serviceException;
        do {
          fComparand = fCompare;
          fCompare = Interlocked.CompareExchange(ref serviceException, (EventHandler<ServiceExceptionEventArgs>)Delegate.Combine(fComparand, value), fComparand);
        } while (fCompare != fComparand);
      }
      remove {
        EventHandler<ServiceExceptionEventArgs> fCompare;
        EventHandler<ServiceExceptionEventArgs> fComparand;
        fCompare = serviceException;
        do {
          fComparand = fCompare;
          fCompare = Interlocked.CompareExchange(ref serviceException, (EventHandler<ServiceExceptionEventArgs>)Delegate.Remove(fComparand, value), fComparand);
        } while (fCompare != fComparand);
      }
    }

    /// <summary>
    /// Called from the watcher thread and after every change method, so handlers can run while
    /// caller threads are active.
    /// </summary>
    protected void OnStateChanged() {

      // Refreshes the shared controller so that handlers reading Status or Can* properties see
      // current values rather than cached ones.
      if(controller != null)
        controller.Refresh();

      // Copying the field first means a concurrent removal that sets it to null cannot cause a
      // null call between the check and the loop.
      EventHandler<ServiceStateEventArgs> fChanged = stateChanged;
      // All handlers receive the one shared serviceState object, which the watcher keeps changing,
      // so a handler may read a newer state than the one that raised the event.
      // BeginInvoke takes a delegate with a single target, so each handler is started on its own.
      if (fChanged != null)
        foreach (EventHandler<ServiceStateEventArgs> handler in fChanged.GetInvocationList())
          handler.BeginInvoke(this, serviceState, null, null);
    }

    /// <summary>
    /// Unlike StateChanged, handlers run synchronously on the thread that hit the error, and the
    /// calling method returns its failure value only after they finish.
    /// </summary>
    protected void OnServiceException(Exception ex) {
      EventHandler<ServiceExceptionEventArgs> fChanged = serviceException;
      if (fChanged != null)
        fChanged(this, new ServiceExceptionEventArgs(ex));
    }

    #endregion

    #region WMI interfaces



    /// <summary>
    /// Zmienia tryby startu na uzywane przez WMI.
    /// </summary>
    /// <param name="mode">Tryb startu.</param>
    /// <returns>True jesli sie udalo.</returns>
    public bool ChangeStartMode(WmiServiceStartMode mode) {

      // Returns false without trying when the type-load check found WMI unusable or without
      // rights.
      if (!IsAvailableWMI)
        return false;

      try {
        // With throwException true, failures arrive as exceptions and are reported through
        // ServiceException; a call that completes but is not OK just returns false.
        bool result = Win32Service.ChangeStartMode(serviceName, mode, /*throwException*/ true).IsOK;
        // The event is raised whether or not the change succeeded.
        OnStateChanged();
        return result;
      }
      catch (Exception ex) {
        OnServiceException(ex);
        return false;
      }
    }

    /// <summary>
    /// Zmienia opis usługi.
    /// </summary>
    /// <param name="description">Nowy opis usługi.</param>
    /// <returns>True jesli sie udalo.</returns>
    public bool ChangeDescription(string description) {
      // Writes straight to the service's registry key rather than through WMI, so it is not gated
      // by IsAvailableWMI.
      try {
        Microsoft.Win32.RegistryKey hklmSys = Microsoft.Win32.Registry.LocalMachine.OpenSubKey("System");
        // If the service key does not exist, OpenSubKey returns null and the next call throws; the
        // catch turns that into a ServiceException event and a false result.
        Microsoft.Win32.RegistryKey serviceKey = hklmSys.OpenSubKey("CurrentControlSet").OpenSubKey("Services").OpenSubKey(serviceName, /*writable*/ true);
        //zapisujemy opis
        if (string.IsNullOrEmpty(description))
          serviceKey.DeleteValue("Description", /*throwIfNotExists = false*/false);
        else
          serviceKey.SetValue("Description", description, Microsoft.Win32.RegistryValueKind.String);
        serviceKey.Close();
        //generujemy powiadomienie
        OnStateChanged();
        // True means the registry write completed; nothing in the running service is told about
        // the new description.
        return true;
      }
      catch (Exception ex) {
        OnServiceException(ex);
        return false;
      }
    }

    /// <summary>
    /// Zmienia nazwę uslugi w WMI.
    /// </summary>
    /// <param name="displayName">Nowa nazwa.</param>
    /// <returns>True jesli sie udalo.</returns>
    public bool ChangeDisplayName(string displayName) {

      // Gated like ChangeStartMode: false with no attempt when WMI is unusable.
      if (!IsAvailableWMI)
        return false;

      try {
        // An empty or null name resets the display name to the key name, e.g. "" becomes
        // serviceName.
        if (string.IsNullOrEmpty(displayName))
          displayName = serviceName;
        Win32Service.PropertiesToChange props = new Win32Service.PropertiesToChange();
        props.DisplayName = displayName;
        bool result = Win32Service.Change(serviceName, /*throwException*/true, props).IsOK;
        // The local controller is updated only on success, so DisplayName keeps matching the
        // service after a failed change.
        if (result)
          controller.DisplayName = displayName;
        OnStateChanged();
        return result;
      }
      catch (Exception ex) {
        OnServiceException(ex);
        return false;
      }
    }

    #endregion

    /// <summary>
    /// Obiekt klasy System.Threading.Monitor, używany wewnętrznie do synchronizacji wielu wątków.
    /// </summary>
    [Browsable(false)]
    public object SyncRoot {
      // The same lock the watcher holds while updating state; external code can take it to read
      // several state fields consistently.
      get {
        return syncRoot;
      }
    }

    [LocalizedCategory(CAT_INFORMATION), LocalizedDisplayName("State"), LocalizedDescription("Zawiera podstawowe informacje o stanie usługi.")]
    public ServiceStateEventArgs State {
      get {
        // The lock covers only fetching the reference; the object returned is the same one the
        // watcher keeps updating.
        try {
          Monitor.Enter(syncRoot);
          return serviceState;
        }
        finally {
          Monitor.Exit(syncRoot);
        }
      }
    }

    public void Close() {
      // The watcher is stopped first, because the setter joins the thread, so no poll is running
      // when the controller is closed.
      WatchService = false;
      try {
        Monitor.Enter(syncRoot);
        // Returning from inside the try still runs the finally, so the lock is released on this
        // path too.
        if (controller == null)
          return;

        controller.Close();
      }
      finally {
        Monitor.Exit(syncRoot);
      }
    }

    
    #region wlasciwosci
    [LocalizedCategory(CAT_INFORMATION)]
    public ServiceProperties Properties {
      get {
        // The cache field is only cleared here and in Refresh, so each call queries Win32Service
        // anew and a failure yields null.
        if (properties != null)
          return properties;

        try {
          return Win32Service.GetServiceProperties(serviceName, /*throwException*/true);
        }
        catch (Exception ex) {
          OnServiceException(ex);
          return null;
        }
      }
    }

    private ServiceProperties properties;

    public string GetDescription() {
      try {
        // Failures give null; callers cannot tell an empty description from a failed read by the
        // return value alone.
        return Win32Service.GetDescription(serviceName, /*throwException*/true).Value;
      }
      catch (Exception ex) {
        OnServiceException(ex);
        return null;
      }

    }

    public WmiServiceStartMode GetStartMode() {
      try {
        return Win32Service.GetStartMode(serviceName, /*throwException*/true).Value;
      }
      catch (Exception ex) {
        OnServiceException(ex);
        // -1 is the failure value, so callers must compare against it rather than a named start
        // mode.
        return (WmiServiceStartMode)(-1);
      }
    }

    [LocalizedCategory(CAT_INSTALLER), LocalizedDisplayName("IsInstalled"), LocalizedDescription("Zwraca true jeśli usługa jest zainstalowana.")]
    public bool IsInstalled{
        get { 
            // Comes from the watcher's last poll, so after an install or removal it can lag by up
            // to one poll interval, and it keeps its last value once monitoring stops.
            return State.Exists;
        }
    }

    [LocalizedCategory(CAT_CONTROLLER), LocalizedDisplayName("CanPauseAndContinue"), LocalizedDescription("Gets a value indicating whether the service can be paused and resumed.")]
    public bool CanPauseAndContinue {
      get {
        // Refresh is outside the try, so an exception from it reaches the caller instead of
        // ServiceException.
        controller.Refresh();
        try {
          ServiceControllerStatus status = controller.Status;
          // True only when the service supports pause and is currently Running or Paused; e.g. a
          // pausable service that is Stopped gives false.
          return (controller.CanPauseAndContinue == true && (status == ServiceControllerStatus.Running || status == ServiceControllerStatus.Paused));
        }
        catch (Exception ex) {
          OnServiceException(ex);
          return false;
        }
      }
    }

    [LocalizedCategory(CAT_CONTROLLER), LocalizedDisplayName("CanPause"), LocalizedDescription("Gets a value indicating whether the service can be paused.")]
    public bool CanPause {
      get {
        controller.Refresh();
        try {
          // Pause is offered only from Running; Paused gives false here even though pausing is
          // supported.
          return controller.CanPauseAndContinue == true && controller.Status == ServiceControllerStatus.Running;
        }
        catch (Exception ex) {
          OnServiceException(ex);
          return false;
        }
      }
    }

    [LocalizedCategory(CAT_CONTROLLER), LocalizedDisplayName("CanContinue"), LocalizedDescription("Gets a value indicating whether the service can be resumed.")]
    public bool CanContinue {
      get {
        controller.Refresh();
        try {
          // The reverse of CanPause: true only when pausable and currently Paused.
          return controller.CanPauseAndContinue == true && controller.Status == ServiceControllerStatus.Paused;
        }
        catch (Exception ex) {
          OnServiceException(ex);
          return false;
        }
      }
    }

    [LocalizedCategory(CAT_CONTROLLER), LocalizedDisplayName("CanShutdown"), LocalizedDescription("Gets a value indicating whether the service should be notified when the system is shutting down.")]
    public bool CanShutdown {
      get {
        try {
          // Read without Refresh, so it reflects the controller's cached data.
          return controller.CanShutdown;
        }
        catch (Exception ex) {
          OnServiceException(ex);
          return false;
        }
      }
    }

    [LocalizedCategory(CAT_CONTROLLER), LocalizedDisplayName("CanStop"), LocalizedDescription("Gets a value indicating whether the service can be stopped after it has started.")]
    public bool CanStop {
      get {
        controller.Refresh();
        try {
          ServiceControllerStatus status = controller.Status;
          // Stopping is allowed only from Running or Paused; e.g. StartPending gives false even
          // when CanStop is true.
          return (controller.CanStop == true && (status == ServiceControllerStatus.Running || status == ServiceControllerStatus.Paused));
        }
        catch (Exception ex) {
          OnServiceException(ex);
          return false;
        }
      }
    }

    [LocalizedCategory(CAT_CONTROLLER), LocalizedDisplayName("CanStart"), LocalizedDescription("Czy moze wystartowac usługa.")]
    public bool CanStart {
      get {
        try {
          controller.Refresh();

          // Any status other than Stopped, including pending states, means the service cannot be
          // started now.
          if (controller.Status != ServiceControllerStatus.Stopped)
            return false;

          // When WMI is usable the start mode is checked, because a Disabled service is Stopped
          // but cannot start; throwException is false so a failed lookup falls through to true
          // instead of raising an event.
          if (IsAvailableWMI) {
            WmiPropertyResult<WmiServiceStartMode> startMode = Win32Service.GetStartMode(serviceName, /*throwException*/false);
            if (startMode.IsOK == true)
              return (startMode.Value != WmiServiceStartMode.Disabled);
            else
              return true; //WMI nie umie podać trybu
          }
          else
            return true; // WMI niedostępne, w tym momencie nie mamy alternatywnej metody
        }
        catch (Exception ex) {
          OnServiceException(ex);
          return false;
        }
      }
    }

    [Browsable(false)]
    [LocalizedCategory(CAT_CONTROLLER), LocalizedDisplayName("DependentServices"), LocalizedDescription("Gets the set of services that depends on the service associated with this")]
    public ServiceController[] DependentServices {
      // Arrays of ServiceController are returned as-is; closing those controllers is left to the
      // caller.
      get {
        try {
          return controller.DependentServices;
        }
        catch (Exception ex) {
          OnServiceException(ex);
          return null;
        }
      }
    }

    [LocalizedCategory(CAT_CONTROLLER), LocalizedDisplayName("DisplayName"), LocalizedDescription("Gets a friendly name for the service.")]
    public string DisplayName {
      get {
        try {
          return controller.DisplayName;
        }
        catch (Exception ex) {
          OnServiceException(ex);
          return null;
        }
      }
    }

    [Browsable(false)]
    public string MachineName {
      get {
        try {
          return controller.MachineName;
        }
        catch (Exception ex) {
          OnServiceException(ex);
          return null;
        }
      }
    }

    [Browsable(false)]
    public SafeHandle ServiceHandle {
      get {
        try {
          return controller.ServiceHandle;
        }
        catch (Exception ex) {
          OnServiceException(ex);
          return null;
        }
      }
    }

    [LocalizedCategory(CAT_CONTROLLER), LocalizedDisplayName("ServiceName"), LocalizedDescription("Gets or sets the name that identifies the service that this instance references.")]
    [TypeConverter(typeof(ServiceNameConverter))]
    public string ServiceName {
      get {
        try {
          return controller.ServiceName;
        }
        catch (Exception ex) {
          OnServiceException(ex);
          return null;
        }
      }
    }

    [Browsable(false)]
    [LocalizedCategory(CAT_CONTROLLER), LocalizedDisplayName("ServicesDependedOn"), LocalizedDescription("The set of services that this service depends on.")]
    public ServiceController[] ServicesDependedOn {
      get {
        try {
          return controller.ServicesDependedOn;
        }
        catch (Exception ex) {
          OnServiceException(ex);
          return null;
        }
      }
    }

    [LocalizedCategory(CAT_CONTROLLER), LocalizedDisplayName("ServiceType"), LocalizedDescription("Gets the type of service that this object references.")]
    public ServiceType ServiceType {
      get {
        try {
          return controller.ServiceType;
        }
        catch (Exception ex) {
          OnServiceException(ex);
          // 0 is not a named ServiceType value, so it marks a failed read.
          return (ServiceType)0;
        }
      }
    }

    [LocalizedCategory(CAT_CONTROLLER), LocalizedDisplayName("Status"), LocalizedDescription("Gets the status of the service that is referenced by this instance.")]
    [TypeConverter(typeof(LocalizedEnumConverter))]
    public ServiceControllerStatus Status {
      get {
        try {
          return controller.Status;
        }
        catch (Exception ex) {
          OnServiceException(ex);
          // 0 is not a named ServiceControllerStatus; the watcher uses the same value for a
          // service it could not read.
          return (ServiceControllerStatus)0;
        }
      }
    }




    /// <summary>
    /// Pozwala na kontynuowanie usługi.
    /// </summary>
    /// <returns>True jeśli sie udalo</returns>
    public bool Continue(){
      // Returns as soon as the request is sent; use WaitForStatus to wait for Running.
      try{ controller.Continue(); return true; }
      catch (Exception ex){OnServiceException(ex);return false;}
    }
    
    /// <summary>
    /// Sends a custom control code; ServiceController accepts only 128 to 255, and other values
    /// throw and give false here.
    /// </summary>
    public bool ExecuteCommand(int command){
      try {controller.ExecuteCommand(command); return true;}
      catch(Exception ex) {OnServiceException(ex);return false;}  
    }

    /// <summary>
    /// Wstrzymuje usługę.
    /// </summary>
    /// <returns>True jeśli sie udalo.</returns>
    public bool Pause() {
      try { controller.Pause(); return true; }
      catch (Exception ex) { OnServiceException(ex); return false; }  
    }

    /// <summary>
    /// Uruchamia usługę.
    /// </summary>
    /// <returns>True jeśli sie udalo.</returns>
    public bool Start(){
      // True means only that the start request was accepted, not that the service reached Running.
      try{ controller.Start(); return true; }
      catch (Exception ex){OnServiceException(ex); return false;}  
    }

    public bool Start(string[] args){
      try{ controller.Start(args); return true; }
      catch (Exception ex){OnServiceException(ex); return false;}  
    }



    /// <summary>
    /// Clears the cached properties and raises StateChanged, which also refreshes the shared
    /// controller.
    /// </summary>
    public void Refresh(){
        properties = null;
        OnStateChanged();
    }

    public bool Stop(){
      try{ controller.Stop(); return true; }
      catch(Exception ex){OnServiceException(ex);return false;}  
    }

    public bool WaitForStatus(ServiceControllerStatus desiredStatus){
      // Without a timeout this blocks until the status is reached, so it can wait forever if the
      // service never gets there.
      try{ controller.WaitForStatus(desiredStatus); return true; }
      catch(Exception ex) {OnServiceException(ex);return false;} 
    }

    public bool WaitForStatus(ServiceControllerStatus desiredStatus, TimeSpan timeout){
      // A timeout throws inside ServiceController, so it is reported through ServiceException and
      // returns false.
      try{ controller.WaitForStatus(desiredStatus,timeout); return true; }
      catch(Exception ex){OnServiceException(ex);return false;} 
    }

    #endregion

    #region static public - methods

    /// <summary>
    /// Próbuje otworzyć istniejacą usługę.
    /// </summary>
    /// <param name="serviceName">Nazwa usługi.</param>
    /// <returns>Instancja usługi.</returns>
    public static ServiceManager TryOpenExisting(string serviceName) {
      ServiceManager sm = null;

      // ServiceExists throws for null or blank names, so this returns null only for well-formed
      // names of missing services.
      if (ServiceExists(serviceName) == true) {
        sm = new ServiceManager(serviceName);
      }
      return sm;
    }
    /// <summary>
    /// Otwiera istniejącą usługę.
    /// </summary>
    /// <param name="serviceName">Nazwa usługi.</param>
    /// <returns>Instancja usługi.</returns>
    public static ServiceManager OpenExisting(string serviceName) {
      // Unlike TryOpenExisting, a missing service is an error rather than null.
      if (ServiceExists(serviceName) == false)
        throw new ArgumentException("Service not exists.", "serviceName");

      return new ServiceManager(serviceName);
    }

    /// <summary>
    /// Sprawdza czy istnieje usługa o danej nazwie (DisplayName lub ServiceName).
    /// </summary>
    /// <param name="serviceNameOrDisplayName">Nazwa usługi.</param>
    /// <returns>True jeśli istnieje.</returns>
    public static bool ServiceExists(string serviceNameOrDisplayName) {
      if (serviceNameOrDisplayName == null)
        throw new ArgumentNullException("serviceNameOrDisplayName");
      // Names made only of white space are rejected as well, e.g. "  " throws here.
      if (serviceNameOrDisplayName.Trim().Length == 0)
        throw new ArgumentException("Nazwa nie moze byc pusta", "serviceNameOrDisplayName");

      // ServiceController accepts either the key name or the display name, so both forms are
      // found.
      ServiceController controller = TryGetServiceController(serviceNameOrDisplayName);
      if (controller == null)
        return false;

      //museimy zwolnic service controller
      controller.Close();
      // The controller was only opened to test existence and is released right away.
      controller = null; //na wszelki wypadek
      return true;
    }

    /// <summary>
    /// attempt to get service controller - returns null on a failure
    /// </summary>
    /// <param name="serviceNameOrDisplayName">Nazwa usługi (prawdziwa lub wyswietlana).</param>
    /// <returns>Kontroler usługi lub null.</returns>
    [DebuggerHidden()]
    public static ServiceController TryGetServiceController(string serviceNameOrDisplayName) {

      // Creating the controller does not contact the service manager; reading Status forces the
      // lookup and throws if no such service can be opened.
      ServiceController sc = new ServiceController(serviceNameOrDisplayName);
      try {
        object data = sc.Status;
        // The caller receives an open controller and owns it, so it must close it.
        return sc;
      }
      catch (Exception) {
        // Closed before returning null so a failed lookup leaks no handle.
        sc.Close();
        return null;
      }
    }



    /// <summary>
    /// Zwraca wszystkie usługi w formie tabeli.
    /// </summary>
    /// <returns>Tabela usług.</returns>
    public static ServicesDataSet.ServicesDataTable GetServices() {
      ServicesDataSet.ServicesDataTable dt = new ServicesDataSet.ServicesDataTable();
      // The library's GetServices lists the installed services, one row per service.
      ServiceController[] services = ServiceController.GetServices();
      foreach (ServiceController svc in services) {
        dt.AddServicesRow(svc.ServiceName, svc.DisplayName);
      }
      // Sorting sets only the default view; rows in the table itself stay in enumeration order.
      dt.DefaultView.Sort = "DisplayName";

      return dt;
    }
    #endregion

    #region static helpers

    /// <summary>
    /// Sprawdza czy nazwa uslugi nie zawiera niedozwolonych znakow i czy jej dlugosc jest poprawna.
    /// </summary>
    /// <param name="serviceName">Nazwa usługi.</param>
    /// <param name="throwException">True, jeśli powinien sprawdzać i rzucać wyjątkiem.</param>
    /// <returns>True jeśli jest poprawna.</returns>
    [DebuggerHidden()]
    public static bool ValidServiceName(string serviceName, bool throwException) {

      if (serviceName == null) {
        if (throwException) throw new ArgumentNullException("serviceName");
        else return false;
      }

      // 80 characters is the upper bound; e.g. an 81-character name fails, as does "".
      if (serviceName.Length > 80 || serviceName.Length == 0) {
        if (throwException) throw new ArgumentException("Nazwa nie moze byc pusta lub zbyt długa - max. 80 znakow.", "serviceName");
        return false;
      }

      //the forward slash (/), and the backslash (\).
      foreach (char ch in serviceName.ToCharArray()) {
        // Any slash or backslash fails, e.g. "my/svc" returns false or throws.
        switch (ch) {
          case '/':
          case '\\':
            if (throwException) throw new ArgumentException("Nazwa nie moze zawierac znakow: '' oraz '/'.", "serviceName");
            return false;
        }
      }
      return true;
    }
    #endregion

    #region static internals
    /// <summary>
    /// Tworzy obiekt zarzadzania uslugami WMI.
    /// </summary>
    /// <param name="serviceName">Nazwa usługi (prawdziwa lub wyswietlana).</param>
    /// <returns>System.Management.ManagementObject lub null jesli nie udalo sie uzyskac.</returns>
    internal static System.Management.ManagementObject InternalGetService(string serviceName) {
      // The result of this direct lookup is not used; the loop below decides what is returned.
      System.Management.ManagementObject mo = TryGetManagementObject(serviceName);
      
      System.Management.ManagementClass services = new System.Management.ManagementClass("Win32_Service");
      System.Management.ManagementObjectCollection servicesb = services.GetInstances(new System.Management.EnumerationOptions());
      foreach (System.Management.ManagementObject service in servicesb) {
        // Compares case-insensitively, first against Name and then DisplayName, and returns the
        // first instance that matches either.
        if (string.Compare(serviceName, (string)service.GetPropertyValue("Name"), true) == 0)
          return service;
        // Prints every display name checked, so a full scan writes one debug line per service.
        Debug.Print((string)service.GetPropertyValue("DisplayName"));
        if (string.Compare(serviceName, (string)service.GetPropertyValue("DisplayName"), true) == 0)
          return service;
      }

      return null;
    }

    /// <summary>
    /// Turns a key name or display name into a WMI object, or null if the service cannot be
    /// resolved.
    /// </summary>
    internal static System.Management.ManagementObject TryGetManagementObject(string serviceNameOrDisplayName) {
      //Z tą nazwa próbujemy System.ServiceProcess.ServiceController, można ją zmienić na udokumentowane nazwy
      ServiceController controller = TryGetServiceController(serviceNameOrDisplayName);
      if (controller == null)
        return null;

      // Uses the controller's real service name, so a display name such as "My Service" whose key
      // is "MySvc" becomes Win32_Service='MySvc'.
      string mw = string.Format("Win32_Service='{0}'", controller.ServiceName);
      try {
        System.Management.ManagementObject newMo = new System.Management.ManagementObject(mw);
        return newMo;
      }
      catch (Exception) {
        return null;
      }
    }

    #endregion


    /// <summary>
    /// Wykonuje automatyczne dispose services
    /// </summary>
    void IDisposable.Dispose() {
      // Explicit implementation, so Dispose is available only through the interface or a using
      // block; both paths call Close.
      Close();
    }


    #region installer

    /// <summary>
    /// Instaluje i deinstaluje usługę.
    /// </summary>
    [TypeConverter(typeof(UnsortedConverter))]
    public class SvcInstaller {
      /// <summary>
      /// Fixed at construction; only the other settings can be changed before Install.
      /// </summary>
      private string _serviceName;
      private string _path;
      private string _commands;
      private string _displayName;
      private ServiceStartMode _startType;
      private ServiceAccount _serviceAccount;
      private string _username;
      private string _password;
      private string _description;
      /// <summary>
      /// Back-reference used only to report errors through the manager's ServiceException event.
      /// </summary>
      private ServiceManager manager;

      internal SvcInstaller(ServiceManager manager) {
        this.manager = manager;
        // Only the name is copied; every other setting stays at its default until set through the
        // properties.
        _serviceName = manager.serviceName;
      }

      internal SvcInstaller(ServiceManager manager, string serviceName, string path, string commands, string displayName, string description, ServiceStartMode startType, ServiceAccount serviceAccount, string username, string password) {
        this.manager = manager;
        _serviceName = serviceName;
        _path = path;
        _commands = commands;
        _displayName = displayName;
        _startType = startType;
        _serviceAccount = serviceAccount;
        _username = username;
        _password = password;
        _description = description;
      }

      /// <summary>
      /// Instaluje usługę.
      /// </summary>
      /// <returns>True jeśli sie udalo.</returns>
      public bool Install() {
        return RunInstallingMode(true);
      }

      /// <summary>
      /// Deinstaluje usługę.
      /// </summary>
      /// <returns>True jeśli sie udalo.</returns>
      public bool Uninstall() {
        return RunInstallingMode(false);
      }

      /// <summary>
      /// Shared by Install and Uninstall. For an existing service it stops it and then removes it
      /// or refuses to reinstall; for a new service it installs it and fixes its ImagePath.
      /// </summary>
      private bool RunInstallingMode(bool installing) {
        ServiceInstaller serviceInstaller = new ServiceInstaller();
        serviceInstaller.ServiceName = _serviceName;
        // An empty context is enough for Uninstall; installation builds its own context with
        // arguments below.
        serviceInstaller.Context = new InstallContext();

        // The service is stopped before the mode is checked, so Install on an existing service
        // stops it and still returns false.
        if (ServiceManager.ServiceExists(_serviceName)) {
          ServiceController sc = new ServiceController(_serviceName);
          try {
            sc.Refresh();
            //przed deinstalacja zatrzymujemy usluge
            if (sc.Status != ServiceControllerStatus.Stopped) {
              sc.Stop();
              // Waits up to 30 seconds; a timeout throws, which the catch reports and turns into
              // false without uninstalling.
              sc.WaitForStatus(ServiceControllerStatus.Stopped, new TimeSpan(0, 0, 30));
            }
            if (!installing) {
              serviceInstaller.Uninstall(null);
              return true;
            }
            // Installing over an existing service is refused.
            return false;
          }
          catch (Exception ex) {
            manager.OnServiceException(ex);
            return false;
          }
        }

        // Uninstalling a service that does not exist reports failure.
        if (!installing)
          return false;

        serviceInstaller.DisplayName = _displayName;
        serviceInstaller.Description = _description;
        serviceInstaller.StartType = _startType;

        ServiceProcessInstaller processInstaller = new ServiceProcessInstaller();
        processInstaller.Account = _serviceAccount;
        // Username and password are only used by the installer when Account is User; the defaults
        // pass null.
        processInstaller.Username = _username;
        processInstaller.Password = _password;

        // Commands are trimmed before the command line is built, so surrounding white space and
        // line breaks do not reach the installed command line.
        if (_commands != null)
          _commands = _commands.Trim();

        // Builds the command line as one argument, e.g. path C:\My Svc\svc.exe with commands -run
        // gives "/assemblypath=C:\My Svc\svc.exe -run".
        string assemblyPathArg = string.Format("/assemblypath={0} {1}", _path, _commands);
        string[] contextArgs = new string[] { assemblyPathArg };
        // The install log goes next to the executable with its extension replaced, e.g. C:\My
        // Svc\svc.InstallLog.
        InstallContext context = new InstallContext(System.IO.Path.ChangeExtension(_path, ".InstallLog"), contextArgs);

        // Both installers run inside one transaction, so a failure in either rolls the other back.
        TransactedInstaller transacted = new TransactedInstaller();
        transacted.Context = context;
        transacted.Installers.Add(processInstaller);
        transacted.Installers.Add(serviceInstaller);

        // Receives installer state during Install; it is not kept after this method returns.
        Hashtable savedState = new Hashtable();
        Microsoft.Win32.RegistryKey serviceKey = null;
        try {
          transacted.Install(savedState);

          //w cudzyslowie zostaje tylko sciezka programu
          new RegistryPermission(RegistryPermissionAccess.AllAccess, "HKEY_LOCAL_MACHINE\\System\\CurrentControlSet\\Services").Assert();
          // The asserted permission lets the registry edit below run under code access security;
          // it is reverted in the finally block.
          serviceKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey("System\\CurrentControlSet\\Services").OpenSubKey(_serviceName, /*writable*/ true);
          // Read unexpanded so that any environment variables in the path survive when the value
          // is written back as ExpandString.
          string imagePath = (string)serviceKey.GetValue("ImagePath", "", Microsoft.Win32.RegistryValueOptions.DoNotExpandEnvironmentNames);
          // The installer wraps the whole command line in quotes; the closing quote is moved to
          // just after the executable path, so the path stays quoted and the commands follow
          // outside the quotes, for example "C:\\My Svc\\svc.exe" -run.
          if (imagePath.StartsWith("\""))
            imagePath = imagePath.Insert(_path.Length + 1, "\"");
          // Continuing the example, "\"C:\My Svc\svc.exe -run\"" first becomes "\"C:\My
          // Svc\svc.exe\" -run\"", and dropping the last quote leaves "\"C:\My Svc\svc.exe\"
          // -run".
          if (imagePath.EndsWith("\""))
            imagePath = imagePath.Remove(imagePath.Length - 1, 1);
          // By this point the service is already installed, so a failure here returns false while
          // the service stays registered with the installer's ImagePath.
          serviceKey.SetValue("ImagePath", imagePath, Microsoft.Win32.RegistryValueKind.ExpandString);
          return true;
        }
        catch (Exception ex) {
          manager.OnServiceException(ex);
          return false;
        }
        finally {
          if (serviceKey != null)
            serviceKey.Close();
          // Runs on every path, so the registry assertion never outlives this call.
          CodeAccessPermission.RevertAssert();
        }
      }

      public string ServiceName {
        get { return _serviceName; }
      }

      /// <summary>
      /// Changes to these settings only take effect on the next Install; they do not alter a
      /// service that is already installed.
      /// </summary>
      public string DisplayName {
        get { return _displayName; }
        set { _displayName = value; }
      }

      [Browsable(false)]
      public string Description {
        get { return _description; }
        set { _description = value; }
      }

      public ServiceStartMode StartType {
        get { return _startType; }
        set { _startType = value; }
      }

      public string Path {
        get { return _path; }
        set { _path = value; }
      }

      public string Commands {
        get { return _commands; }
        set { _commands = value; }
      }

      public ServiceAccount Account {
        get { return _serviceAccount; }
        set { _serviceAccount = value; }
      }

      public string Username {
        get { return _username; }
        set { _username = value; }
      }

      public string Password {
        get { return _password; }
        set { _password = value; }
      }

      /// <summary>
      /// Shows the service name wherever the installer object is displayed as text.
      /// </summary>
      public override string ToString() {
        return ServiceName;
      }
    }

    #endregion

  }
}
