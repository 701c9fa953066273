using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Utility;

namespace IXRARIX.Data
{
	/// <summary>
	/// Base of every object a project holds. An object gets its ID when the project registers it
	/// (-1 until then); a registered object is changed only through a template copy and
	/// PrivateProjectAssignment, and CheckID guards every setter against direct edits.
	/// Observers subscribe to ChangeEvent; the Notify methods raise it and gather the cascade in
	/// the returned DataChangeEventArgs.
	/// </summary>
	public abstract class BaseData : IBaseData, IID
	{
		public enum SelectAction
		{
			Set,
			Unset,
			Toggle
		}

		const int VERSION = 20140101;

		string mName;
		int mID;
		bool mSelected;
		bool mSuppressIDCheck;
		IDataVisual mVisual;

		public event EventHandler<DataChangeEventArgs> ChangeEvent;

		protected BaseData( string name )
		{
			mName = name;
			mID = -1;
		}

		/// <summary>
		/// The copy is a template: it keeps the name but is not registered.
		/// </summary>
		protected BaseData( BaseData toCopy )
			: this( toCopy.mName )
		{
		}

		public virtual string Name
		{
			get { return mName; }
			set
			{
				CheckID();
				mName = value;
			}
		}

		public int ID => mID;

		public virtual bool IsSelected => mSelected;

		/// <summary>
		/// True for objects whose selection follows another object's.
		/// </summary>
		public virtual bool DefersSelection => false;

		public virtual bool IsGraphicsVisible => mVisual != null && mVisual.CurrentlyVisible;

		public IDataVisual Visual => mVisual;

		public bool HasVisual => mVisual != null;

		public void SetVisual( IDataVisual visual )
		{
			mVisual = visual;
		}

		public abstract string IsValid();

		/// <summary>
		/// Throws when a registered object is changed directly, unless the project has suppressed
		/// the check for the edit.
		/// </summary>
		protected void CheckID()
		{
			if( mID != -1 && !mSuppressIDCheck )
				throw new IXRARIXException( "'" + mName + "' belongs to a project and can only be changed through a copy." );
		}

		public void PrivateProjectSuppressIDCheck( bool suppress )
		{
			mSuppressIDCheck = suppress;
		}

		public void PrivateProjectSetID( int id )
		{
			mID = id;
			CreateVisual();
		}

		/// <summary>
		/// Takes on the state of a template; derived classes copy their own fields after this.
		/// </summary>
		public virtual void PrivateProjectAssignment( IBaseData data )
		{
			mName = data.Name;
		}

		public virtual void PrivateProjectSelect( SelectAction action )
		{
			switch( action )
			{
				case SelectAction.Set:
					mSelected = true;
					break;
				case SelectAction.Unset:
					mSelected = false;
					break;
				case SelectAction.Toggle:
					mSelected = !mSelected;
					break;
			}
		}

		/// <summary>
		/// Called when the project drops the object, which is then no longer selected.
		/// </summary>
		public virtual void PrivateProjectDelete()
		{
			mSelected = false;
		}

		/// <summary>
		/// Called when the object joins a project; derived classes hand themselves to their
		/// graphics factory, which sets the new visual.
		/// </summary>
		protected virtual void CreateVisual()
		{
			mVisual = null;
		}

		#region Change notification

		public DataChangeEventArgs NotifyModify() => Raise( new DataChangeEventArgs( this, DataState.Modified ) );

		public DataChangeEventArgs NotifyDelete() => Raise( new DataChangeEventArgs( this, DataState.NeedsDelete ) );

		protected void NotifyModify( DataChangeEventArgs cause ) => Cascade( cause, DataState.Modified );

		protected void NotifyDelete( DataChangeEventArgs cause ) => Cascade( cause, DataState.NeedsDelete );

		protected void NotifyInvalid( DataChangeEventArgs cause ) => Cascade( cause, DataState.Invalid );

		protected void NotifyUnchanged( DataChangeEventArgs cause ) => Cascade( cause, DataState.Unchanged );

		/// <summary>
		/// Reacts to a change of an object this one observes by taking on the same state.
		/// </summary>
		protected virtual void OnReferenceNotification( object sender, DataChangeEventArgs args )
		{
			Cascade( args, args.State );
		}

		void Cascade( DataChangeEventArgs cause, DataState state )
		{
			cause.CascadingEffects.Add( Raise( new DataChangeEventArgs( this, state ) ) );
		}

		/// <summary>
		/// The objects whose handlers are subscribed to this object's changes.
		/// </summary>
		public IEnumerable<object> GetObservers()
		{
			return ChangeEvent?.GetInvocationList().Select( d => d.Target ).Where( t => t != null ) ?? Enumerable.Empty<object>();
		}

		DataChangeEventArgs Raise( DataChangeEventArgs args )
		{
			ChangeEvent?.Invoke( this, args );
			return args;
		}

		#endregion

		#region Binary file

		public virtual void Write( BinaryWriter stream )
		{
			stream.Write( VERSION );
			stream.Write( mID );
			stream.Write( mName ?? "" );
			stream.Write( VERSION );
		}

		public virtual void Read( BinaryReader stream, IReadReference project )
		{
			int version = ReadFile.CheckVersion( stream, "BaseData", VERSION );
			mID = stream.ReadInt32();
			mName = stream.ReadString();
			ReadFile.DoubleCheckVersion( stream, version );
		}

		#endregion

		public override string ToString() => mName;
	}
}
