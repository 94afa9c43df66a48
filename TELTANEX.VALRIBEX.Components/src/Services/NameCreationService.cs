using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.Text;
using TELTANEX.VALRIBEX.Controls;

namespace TELTANEX.VALRIBEX.Components.Services {
    /// <summary>
    /// Tracks the site names of components on one design surface, so CreateName can skip names
    /// already in use.
    /// </summary>
    public class NameCreationService : INameCreationService, IDisposable {
        private DesignSurface _designSurface;

        private Dictionary<string, string> dictionary = new Dictionary<string, string>();

        public NameCreationService() {}

        public NameCreationService(DesignSurface designSurface) {
            _designSurface = designSurface;
            IComponentChangeService icsd = (IComponentChangeService) _designSurface.GetService(typeof (IComponentChangeService));
            icsd.ComponentAdded += new ComponentEventHandler(ComponentAdd);
            icsd.ComponentRemoving += new ComponentEventHandler(ComponentRemove);
            icsd.ComponentRename += new ComponentRenameEventHandler(ComponentRename);
        }

        public void Dispose() {
            if (_designSurface != null) {
                IComponentChangeService icsd = (IComponentChangeService)_designSurface.GetService(typeof(IComponentChangeService));
                if (icsd != null) {
                    icsd.ComponentAdded -= new ComponentEventHandler(ComponentAdd);
                    icsd.ComponentRemoving -= new ComponentEventHandler(ComponentRemove);
                    icsd.ComponentRename -= new ComponentRenameEventHandler(ComponentRename);
                }
                _designSurface = null;
            }

        }

        private void ComponentAdd(object sender, ComponentEventArgs e) {
            string name = e.Component.Site.Name;
            // Assigning by index instead of calling Add means a name that is reported twice does
            // not throw.
            dictionary[name] = name;
        }

        private void ComponentRemove(object sender, ComponentEventArgs e) {
            string name = e.Component.Site.Name;
            dictionary.Remove(name);
        }

        private void ComponentRename(object sender, ComponentRenameEventArgs e) {
            dictionary.Remove(e.OldName);
            dictionary[e.NewName] = e.NewName;
        }


        /// <summary>
        /// CreateName takes in a system type and determines
        /// whether or not it contains a ToolboxNameAttribute
        ///  -- if it does, it uses that attribute to
        /// create the new Name; otherwise it uses the system.type.name
        /// without a leading "TeltaNex".
        /// 
        /// Then a counter is appended and increased until a unique
        /// name is found, which is then returned.
        /// </summary>
        /// <param name="container">
        /// Container that this effects - so we know all the names within
        /// that particular collection.
        /// </param>
        /// <param name="dataType"></param>
        /// <returns></returns>
        public String CreateName(IContainer container, Type dataType) {
            string name = dataType.Name;

            object[] attributes = dataType.GetCustomAttributes(typeof (ToolboxNameAttribute), false);
            if (attributes != null && attributes.Length > 0) {
                ToolboxNameAttribute tna = (ToolboxNameAttribute) attributes[0];
                // Characters that are not letters or digits are dropped from the toolbox name, so
                // a display name such as "Push Button" becomes "PushButton".
                name = tna.GetName();
                StringBuilder newName = new StringBuilder(name.Length);
                for (int i = 0; i < name.Length; i++) {
                    if (Char.IsLetterOrDigit(name, i)) {
                        newName.Append(name[i]);
                    }
                }

                name = newName.ToString();
            } else if (name.StartsWith("TeltaNex")) {
                name = name.Substring("TeltaNex".Length);
            }

            // The counter starts at 1 and stops at the first free suffix; with "Button1" and
            // "Button2" in use, the result is "Button3". Only names seen through ComponentAdded
            // and ComponentRename count, and the container argument is not consulted.
            int counter = 0;
            do {
                counter++;
            } while (dictionary.ContainsKey(name + counter.ToString()));
            return name + counter.ToString();
        }

        public void ValidateName(string name) {
            if (!IsValidName(name)) {
                throw new ArgumentException("Invalid name: " + name);
            }
        }

        /// <summary>
        /// A valid name is non-empty, starts with a letter, and contains only letters, digits and
        /// underscores; "a_1" passes, while "1a" and "a-b" fail.
        /// </summary>
        public bool IsValidName(string name) {
            if (name == null || name.Length == 0) {
                return false;
            }
            if (!Char.IsLetter(name, 0)) {
                return false;
            }
            if (name.StartsWith("_")) {
                return false;
            }
            for (int i = 0; i < name.Length; i++) {
                if (!Char.IsLetterOrDigit(name, i)) {
                    if (name[i] != '_') {
                        return false;
                    }
                }
            }
            return true;
        }
    }
}
