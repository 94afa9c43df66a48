using System;
using System.Collections.Generic;
using System.Windows.Forms;

using TELTANEX.VALRIBEX.Controls;
using TELTANEX.VALRIBEX.Storage;

namespace PrineRio {
  /// <summary>
  /// Node types this panel supports, and the name it is listed under.
  /// </summary>
  [SupportedNodes(new UInt16[] {46, 134, 143, 147}, "XTi 2 Master Panel")]
  public class XTi2MasterProductForm : XTi2MasterProductBase {
    /// <summary>
    /// public constructor needed when error in deserializing form
    /// </summary>
    public XTi2MasterProductForm() : base() {
    }

    /// <summary>
    /// Run Time Constructor
    /// </summary>
    public XTi2MasterProductForm(List<PanelNode> nodes) : base(nodes) {
      // Title reuses the attribute's name in capitals; change both strings together.
      lblModelName.TextLines = new string[] { "XTi 2 Master Panel".ToUpper() };
    }

  }
}
