/*
 * Declares attributes for tagging controls. Two are empty markers; the others carry a
 * BuddyProcessingGroups value, a toolbox name, a toolbox order or copy-paste flags. Each data
 * attribute only stores its constructor arguments and returns them unchanged through a read-only
 * property or getter method.
 */
using TELTANEX.VALRIBEX.Storage;

namespace TELTANEX.VALRIBEX.Controls
{
    [System.AttributeUsage(System.AttributeTargets.All)]
    public class TeltaNexGraphicAttribute : System.Attribute
    {
        public TeltaNexGraphicAttribute()
        {
        }
    }

    /// <summary>
    /// With no AttributeUsage of its own, this attribute takes the default: any target, once per
    /// target, inherited.
    /// </summary>
    public class TeltaNexGraphAttribute : System.Attribute
    {
        public TeltaNexGraphAttribute()
        {
        }
    }

    public class WidgetFriendlyAttribute : System.Attribute
    {
        private BuddyProcessingGroups _buddyGroup;

        /// <summary>
        /// The group is fixed at construction and exposed read-only as Type.
        /// </summary>
        public WidgetFriendlyAttribute(BuddyProcessingGroups buddyGroup)
        {
            _buddyGroup = buddyGroup;
        }

        public BuddyProcessingGroups Type
        {
            get { return _buddyGroup; }
        }
    }

    [System.AttributeUsage(System.AttributeTargets.All)]
    public class ToolboxNameAttribute : System.Attribute
    {
        private string name;
        public ToolboxNameAttribute(string name)
        {
            this.name = name;
        }
        public string GetName()
        {
            return name;
        }
    }

    [System.AttributeUsage(System.AttributeTargets.All)]
    public class ToolboxOrderAttribute : System.Attribute
    {
        private int order;
        public ToolboxOrderAttribute(int order)
        {
            this.order = order;
        }
        public int GetOrder()
        {
            return order;
        }
    }

    public class TeltaNexCopyPastePropertyAttribute : System.Attribute
    {
        private bool _autoSelect;
        private bool _mustBeNonNull;

        /// <summary>
        /// This form leaves MustBeNonNull false.
        /// </summary>
        public TeltaNexCopyPastePropertyAttribute(bool autoSelect)
        {
            _autoSelect = autoSelect;
            _mustBeNonNull = false;
        }

        public TeltaNexCopyPastePropertyAttribute(bool autoSelect, bool mustBeNonNull)
        {
            _autoSelect = autoSelect;
            _mustBeNonNull = mustBeNonNull;
        }

        public bool AutoSelect
        {
            get { return _autoSelect; }
        }

        public bool MustBeNonNull
        {
            get { return _mustBeNonNull; }
        }

    }
}
