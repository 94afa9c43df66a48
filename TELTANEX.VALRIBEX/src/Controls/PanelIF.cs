// ABSTRACT:  This file contains definition for panel level interfaces (interfaces for whole panel controls and generic panel functionality)
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using System.Xml.Serialization;

namespace TELTANEX.VALRIBEX.Controls
{
    /// <summary>
    /// Interface for TeltaNexControls which can anchor controls (Returning IHProContainer instead of Control to simplify coding)
    /// </summary>
    public interface IHProContainer : ILiveControl
    {
        /// <summary>
        /// Id of Container
        /// </summary>
        Guid ParentID { get; }

        /// <summary>
        /// Properties to completely hide from editing
        /// Their setters will be made inaccessible
        /// There is no need to mark these as hidden using DesignerAttribute.Browsable attributes, 
        /// since their setter is unavailable.
        /// </summary>
        System.Collections.ArrayList HiddenProperties { get; }

        /// <summary>
        /// Defers to underlying base
        /// </summary>
        Control.ControlCollection Controls { get; }

        /// <summary>
        /// Special-case attach mechanism for the Container, which will attach all child controls appropriately (and without overriding
        /// the Parent object link in the Object.LinkTable)
        /// </summary>
        /// <param name="obj"></param>
        void AttachControls(TELTANEX.VALRIBEX.Storage.Object obj);

        /// <summary>
        /// Special-case property browsing utility for the container, which will filter out a control by name and return it to the caller (Useful for recursive/managed tasks)
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        Control FindChildControl(string name);

        /// <summary>
        /// Looks up by a String id even though ParentID is a Guid. A Guid has to be turned into a
        /// string before it can be passed, and both sides must use the same string form, or the
        /// lookup will not match.
        /// </summary>
        IHProContainer FindChildContainer(String parentID);

        /// <summary>
        /// Essentially a way to replace myself with a Container.CreateGraphics(), so that that child controls which attempt to do background refreshes will have it delegate to its parent.
        /// (This was the best intermediate class to end up with, since I really needed to create a Graphics object on an instance of Bitmap where the former parent is a Controls which implements ILiveControl (all inheritors of TeltaNexControl))
        /// </summary>
        /// <param name="c"></param>
        /// <param name="b"></param>
        void PaintTransparentBackground(Control c, Bitmap b);

        /// <summary>
        /// Method required by all Containers for resetting the background image when things change at runtime.
        /// </summary>
        void CreateBackgroundImage_Reset();

        //Walks the form for this control, calling the callback and passing the designated object to it.
        void WalkForm(FormWalkerCallback cb, Object args);
        
    }
    /// <summary>
    /// Interface which exposes read-only access to each control's HiddenProperties.
    /// </summary>
    /// <remarks>
    /// Since this property is really only meant to be used at runtime, or when configuring 
    /// the control via code (where the sub-properties cannot be specified in an xml save file)
    /// making this read-only does not pose any issues.
    /// </remarks>
    public interface IHiddenProperties
    {
        /// <summary>
        /// The master list of hidden peoperties for the individual control.
        /// </summary>
        System.Collections.ArrayList HiddenProperties { get; }
        /// <summary>
        /// The list of hidden properties that is only accessed within the factory.
        /// </summary>
        System.Collections.ArrayList FactoryHiddenProperties { get; }
        /// <summary>
        /// The List of hidden properties that is accessible by an end user.
        /// </summary>
        System.Collections.ArrayList DynamicHiddenProperties { get; }

        /// <summary>
        /// A method for determinging if a Type member attribute has been set to 
        /// DesignerAttribute.Browsable(false), without needing to trap for an exception.
        /// </summary>
        /// <param name="propertyName">The property name to be tested against.</param>
        /// <returns>Whether this property is hidden or not.</returns>
        bool IsHiddenProperty(string propertyName);
    }

    /// <summary>
    /// Only CreateComponent is needed. It turns an existing control copy into an IComponent, so the
    /// host does not construct a second instance of the same control. A host that needs a component
    /// for a copied control should call this instead of creating one itself.
    /// </summary>
    public interface IHostCreateControl
    {
        /// <summary>
        /// Dummy interface so v3Host can create controls without instancing them twice.
        /// </summary>
        /// <param name="ctrlCopy"></param>
        /// <returns></returns>
        IComponent CreateComponent(Control ctrlCopy);
    }
    /// <summary>
    /// A basic Interface for providing UndoActions for TeltaNexControls on the form.
    /// </summary>
    public interface IUndoControl
    {
        ///<remarks>
        /// For this UndoControl:
        ///     1) create a List of Windows.Forms.Control objects with controls in question.
        ///         A) Unselect Parent returns a List of ParentContainer which can be fed to this method to enable undo functionality on the controls within that Container.
        ///     2) Call the interface method CreateRemoveControlsAction with the List of Windows.Forms.Control as the parameter.
        ///     3) Perform the Remove operation.
        ///     4) if the Redo operation is invoked, call the interface method ChangeUndoProcessingFlag accordingly.
        ///</remarks>
        /// <param name="ctrls"></param>
        void CreateRemoveControlsAction(List<Control> ctrls);
        /// <summary>
        /// Records one property change. The old and new values are taken as object, so value types
        /// are boxed and stored as they were at the time of the call. Later changes to the control
        /// do not alter the recorded values.
        /// </summary>
        void CreatePropertyChangedAction(Control ctrl, string propertyName, object oldValue, object newValue);
        /// <summary>
        /// Batch form of the call above for several properties of one control, passed as an array
        /// of PropertyChangedItem.
        /// </summary>
        void CreatePropertiesChangedAction(Control ctrl, PropertyChangedItem[] items);
        /// <summary>
        /// Step 4 of the remarks uses this around a redo. The flag stays as set until it is called
        /// again, so every call with false needs a later call with true, or undo recording stays
        /// off.
        /// </summary>
        void ChangeUndoProcessingFlag(Boolean on);
    }

    /// <summary>
    /// Interface describing control support for the Convert to Custom Control Command 		
    /// </summary>
    public interface ISupportConvertCustom
    {
        /// <summary>
        /// This property represents the action the control will execute if user elects to perform Convert to Custom Control Command
        /// </summary>
        ControlConvertCustom ConvertToCustomAction {get;}

        /// <summary>
        /// This property is a pointer back to a method to either add or update a custom control mapping
        /// </summary>
        ConvertToCustom ConvertToCustomDelegate {get;}
    }
    
    /// <summary>
    /// Interface for overriding the handling of specific control types during Convert to Custom Control type operations
    /// </summary>
    public interface IConvertToCustomHandler
    {
        /// <summary>
        /// Works on a whole form rather than single controls, so an implementer can replace the
        /// default conversion for its control type across that form.
        /// </summary>
        void PerformConvertToCustom(TeltaNexFormBase formToConvert);
    }
}
