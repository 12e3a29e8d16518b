using System;
using System.ComponentModel;
using System.ServiceProcess;

namespace Rendatro.WinServices
{
	#region Service

	#region Event Args

	/// <summary>
	/// Reports whether a service exists and its current status to event handlers.
	/// </summary>
	public class ServiceStateEventArgs : EventArgs
	{
		private bool exists;
		/// <summary>
		/// Until it is set, this holds 0, which is not a named ServiceControllerStatus member, so
		/// ToString would print "Exists=False 0".
		/// </summary>
		private ServiceControllerStatus status;
		
		/// <summary>
		/// Only code in this assembly can create and fill these arguments. Handlers elsewhere can
		/// read Exists and Status but never change them.
		/// </summary>
		internal ServiceStateEventArgs()
		{			
		}
	
		public bool Exists
		{
			get
			{
				return this.exists;
			}
			internal set
			{
				this.exists = value;
			}
		}

		public ServiceControllerStatus Status
		{
			get
			{
				return this.status;
			}
			internal set
			{
				this.status = value;
			}
		}

		public override string ToString()
		{
			// For a running service this gives, for example, "Exists=True Running".
			return string.Format("Exists={0} {1}", this.Exists, this.Status);
		}
	}

	/// <summary>
	/// Passes an error raised while controlling a service to event handlers. The exception is fixed
	/// at construction and cannot be replaced.
	/// </summary>
	public class ServiceExceptionEventArgs : EventArgs
	{
		private Exception exception;
		
		/// <summary>
		/// The exception is stored exactly as passed, with no null check, so a null argument gives
		/// a null Exception property.
		/// </summary>
		internal ServiceExceptionEventArgs(Exception ex)
		{
			this.exception = ex;
		}

		public Exception Exception
		{
			get
			{
				return this.exception;
			}
		}
	}

	#endregion

	#endregion

	#region Service Properties

	/// <summary>
	/// Reprezentuje wszystkie właściwości usługi dostępne z WMI.
	/// </summary>
	[TypeConverter(typeof(Rendatro.Design.UnsortedConverter))]
	[Rendatro.Localization.LocalizedDescription("Reprezentuje wszystkie właściwości usługi dostępne z WMI.")]
	[Rendatro.Localization.LocalizedDisplayName("Service Properties")]
	public class ServiceProperties
	{
		/// <summary>
		/// Each field holds one service property read from the management interface. The unsigned
		/// fields take uint32 values as they are, so none can be negative.
		/// </summary>
		private bool acceptPause;
		private bool acceptStop;
		private string caption;
		private uint checkPoint;
		private string creationClassName;
		private string description;
		private bool desktopInteract;
		private string displayName;
		private WmiServiceErrorControl errorControl;
		private uint exitCode;
		/// <summary>
		/// Nullable because the install date may be absent. Null means no value was reported, not a
		/// default or zero date.
		/// </summary>
		private DateTime? installDate;
		private string name;
		private string pathName;
		private uint processId;
		private uint serviceSpecificExitCode;
		/// <summary>
		/// ServiceType is a flags enumeration, so this value may combine several members rather
		/// than hold just one.
		/// </summary>
		private ServiceType serviceType;
		private bool started;
		private WmiServiceStartMode startMode;
		private string startName;
		private WmiServiceState state;
		private WmiServiceStatus status;
		private string systemCreationClassName;
		private string systemName;
		private uint tagId;
		private uint waitHint;

		/// <summary>
		/// Determines whether a service accepts being paused.
		/// </summary>
		public bool AcceptPause
		{
			get
			{
				return this.acceptPause;
			}
			// Every setter is internal, so code outside this assembly cannot change any value, and
			// a property grid built from public members shows the whole object as read-only.
			internal set
			{
				this.acceptPause = value;
			}
		}

		/// <summary>
		/// Determines whether a service accepts being stopped.
		/// </summary>
		public bool AcceptStop
		{
			get
			{
				return this.acceptStop;
			}
			internal set
			{
				this.acceptStop = value;
			}
		}

		/// <summary>
		/// Displays a short description of the service.
		/// </summary>
		public string Caption
		{
			get
			{
				return this.caption;
			}
			internal set
			{
				this.caption = value;
			}
		}

		/// <summary>
		/// Tracks the progress made by a service.
		/// </summary>
		public uint CheckPoint
		{
			get
			{
				return this.checkPoint;
			}
			internal set
			{
				this.checkPoint = value;
			}
		}

		/// <summary>
		/// Indicates the name of the first class in the inheritance chain used in the creation of an instance. When used with the other key properties of the class, the property allows all instances of this class and its subclasses to be identified uniquely.
		/// </summary>
		public string CreationClassName
		{
			get
			{
				return this.creationClassName;
			}
			internal set
			{
				this.creationClassName = value;
			}
		}

		/// <summary>
		/// Provides a description of the service.
		/// </summary>
		public string Description
		{
			get
			{
				return this.description;
			}
			internal set
			{
				this.description = value;
			}
		}

		/// <summary>
		/// Determines whether the service can communicate with the desktop.
		/// </summary>
		public bool DesktopInteract
		{
			get
			{
				return this.desktopInteract;
			}
			internal set
			{
				this.desktopInteract = value;
			}
		}

		/// <summary>
		/// Indicates the name to be used by user interface programs to identify the service. This name is generally the same as the Name property. The maximum length is 256 characters.
		/// </summary>
		public string DisplayName
		{
			get
			{
				return this.displayName;
			}
			internal set
			{
				this.displayName = value;
			}
		}

		/// <summary>
		/// Indicates the severity of the error and the action taken, if this service fails to start.
		/// </summary>
		public WmiServiceErrorControl ErrorControl
		{
			get
			{
				return this.errorControl;
			}
			internal set
			{
				this.errorControl = value;
			}
		}

		/// <summary>
		/// Contains the error code used by the service.
		/// </summary>
		public uint ExitCode
		{
			get
			{
				return this.exitCode;
			}
			internal set
			{
				this.exitCode = value;
			}
		}

		/// <summary>
		/// Shows when the service was installed. Because not all service installation programs set this value, it can also be NULL.
		/// </summary>
		public DateTime? InstallDate
		{
			get
			{
				return this.installDate;
			}
			internal set
			{
				this.installDate = value;
			}
		}

		/// <summary>
		/// Indicates the name of the service.
		/// </summary>
		public string Name
		{
			get
			{
				return this.name;
			}
			internal set
			{
				this.name = value;
			}
		}

		/// <summary>
		/// Contains any valid service control code. In general, it is the path and file name of the binary that implements the service.
		/// </summary>
		public string PathName
		{
			get
			{
				return this.pathName;
			}
			internal set
			{
				this.pathName = value;
			}
		}

		/// <summary>
		/// Indicates the process identifier of the service.
		/// </summary>
		public uint ProcessId
		{
			get
			{
				return this.processId;
			}
			internal set
			{
				this.processId = value;
			}
		}

		/// <summary>
		/// Contains the service-specific error code used by the service.
		/// </summary>
		public uint ServiceSpecificExitCode
		{
			get
			{
				return this.serviceSpecificExitCode;
			}
			internal set
			{
				this.serviceSpecificExitCode = value;
			}
		}

		/// <summary>
		/// Indicates the service type.
		/// </summary>
		public ServiceType ServiceType
		{
			get
			{
				return this.serviceType;
			}
			internal set
			{
				this.serviceType = value;
			}
		}

		/// <summary>
		/// Determines whether the service has been started. TRUE if it has and FALSE if it hasn't.
		/// </summary>
		public bool Started
		{
			get
			{
				return this.started;
			}
			internal set
			{
				this.started = value;
			}
		}

		/// <summary>
		/// Start value for the service.
		/// </summary>
		public WmiServiceStartMode StartMode
		{
			get
			{
				return this.startMode;
			}
			internal set
			{
				this.startMode = value;
			}
		}

		/// <summary>
		/// Contains the name of the account that the service process will be logged on as when it runs. This name can be of the form Domain\UserName.
		/// </summary>
		public string StartName
		{
			get
			{
				return this.startName;
			}
			internal set
			{
				this.startName = value;
			}
		}

		/// <summary>
		/// Indicates the current state of the service.
		/// </summary>
		public WmiServiceState State
		{
			get
			{
				return this.state;
			}
			internal set
			{
				this.state = value;
			}
		}

		/// <summary>
		/// Provides the status of the service.
		/// </summary>
		public WmiServiceStatus Status
		{
			get
			{
				return this.status;
			}
			internal set
			{
				this.status = value;
			}
		}

		/// <summary>
		/// Indicates the name of the class or the subclass used in the creation of an instance. When used with the other key properties of the class, the property allows all instances of this class and its subclasses to be identified uniquely.
		/// </summary>
		public string SystemCreationClassName
		{
			get
			{
				return this.systemCreationClassName;
			}
			internal set
			{
				this.systemCreationClassName = value;
			}
		}

		/// <summary>
		/// Indicates the name of the scoping system.
		/// </summary>
		public string SystemName
		{
			get
			{
				return this.systemName;
			}
			internal set
			{
				this.systemName = value;
			}
		}

		/// <summary>
		/// Contains a tag field that is unique for each service process that is started.
		/// </summary>
		public uint TagId
		{
			get
			{
				return this.tagId;
			}
			internal set
			{
				this.tagId = value;
			}
		}

		/// <summary>
		/// Contains the time in milliseconds that the service expects a pending start, stop, pause, or continue action to take. This is an estimate and can be inaccurate.
		/// </summary>
		public uint WaitHint
		{
			get
			{
				return this.waitHint;
			}
			internal set
			{
				this.waitHint = value;
			}
		}

		public override string ToString()
		{
			// Returns null while Name is unset, so the object's text form stays empty until Name
			// is assigned.
			return Name;
		}
	}

	#endregion
}
