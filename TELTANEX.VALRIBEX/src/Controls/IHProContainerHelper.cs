using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using TELTANEX.VALRIBEX.TeltaNexEventLog;

namespace TELTANEX.VALRIBEX.Controls
{
    /// <summary>
    /// The work every container of controls (panels, tab pages, panel forms) shares: drawing the
    /// fast-drawn children itself into its own surface, drawing what lies behind a see-through
    /// child, repainting the children that overlap a changed one, walking the control tree,
    /// passing region buttons' mouse input on to the control under the pointer, and disposing
    /// the children.
    /// Child order is the collection's z-order: index 0 is in front, the last index at the back.
    /// </summary>
    public static class IHProContainerHelper
    {
        /// <summary>
        /// Disposes every child control (and so their children). The children are taken out of
        /// the collection as they are disposed.
        /// </summary>
        public static void DisposeChildren(Control.ControlCollection controls)
        {
            if (controls == null)
            {
                return;
            }
            Control[] children = new Control[controls.Count];
            controls.CopyTo(children, 0);
            foreach (Control child in children)
            {
                try
                {
                    if (!child.IsDisposed)
                    {
                        child.Dispose();
                    }
                }
                catch (Exception e)
                {
                    TeltaNexLog.Log(e);
                }
            }
        }

        /// <summary>
        /// True for the children a container draws itself: fast-drawn controls on a drawing
        /// container (a panel, a tab page or a panel form), which leave their own painting to it
        /// (TeltaNexControl.OnPaint skips them). On any other parent they paint themselves.
        /// </summary>
        private static bool IsContainerDrawn(Control child)
        {
            return child is IDrawFastControl && child is TeltaNexControl &&
                   (child.Parent is IDrawControl || child.Parent is TeltaNexFormBase);
        }

        /// <summary>
        /// Draws the container's fast-drawn children into g (the container's surface), from the
        /// back to the front, so overlapping children compose as they are stacked. Only visible
        /// children that meet clip (in the container's coordinates; an empty clip draws all) are
        /// drawn, each moved to its location and clipped to its bounds. A child that fails to draw
        /// is logged and the others are still drawn.
        /// </summary>
        public static void DrawChildControls(Graphics g, Rectangle clip, Control.ControlCollection controls)
        {
            if (g == null || controls == null)
            {
                return;
            }
            for (int i = controls.Count - 1; i >= 0; i--)
            {
                Control child = controls[i];
                if (!child.Visible || !IsContainerDrawn(child))
                {
                    continue;
                }
                if (!clip.IsEmpty && !clip.IntersectsWith(child.Bounds))
                {
                    continue;
                }
                DrawChildAt(g, child, child.Left, child.Top, false);
            }
        }

        /// <summary>
        /// Draws into g, which covers ctrl (ctrl's pixel (0,0) at g's (0,0)), the siblings that lie
        /// behind ctrl at index ctrlIndex and overlap it, from the back forward. A see-through
        /// control then shows the controls beneath it, not only the container's background. Each
        /// sibling draws itself whole (its own Draw), or fast when it only draws fast.
        /// </summary>
        public static void DrawChildControlsDesignTime(Graphics g, Control ctrl, int ctrlIndex, Control.ControlCollection controls)
        {
            if (g == null || ctrl == null || controls == null)
            {
                return;
            }
            Rectangle bounds = ctrl.Bounds;
            for (int i = controls.Count - 1; i > ctrlIndex; i--)
            {
                Control sibling = controls[i];
                if (sibling == ctrl || !sibling.Visible || !bounds.IntersectsWith(sibling.Bounds))
                {
                    continue;
                }
                if (!(sibling is IDrawControl) && !(sibling is IDrawFastControl))
                {
                    continue;
                }
                DrawChildAt(g, sibling, sibling.Left - ctrl.Left, sibling.Top - ctrl.Top, true);
            }
        }

        /// <summary>
        /// Draws child into g with its top left corner at (x, y), clipped to its size. whole picks
        /// the child's full Draw (background included) over DrawFast when it has both.
        /// </summary>
        private static void DrawChildAt(Graphics g, Control child, int x, int y, bool whole)
        {
            GraphicsState state = g.Save();
            try
            {
                g.TranslateTransform(x, y);
                g.IntersectClip(new Rectangle(0, 0, child.Width, child.Height));
                IDrawControl drawCtrl = child as IDrawControl;
                IDrawFastControl fastCtrl = child as IDrawFastControl;
                if (drawCtrl != null && (whole || fastCtrl == null))
                {
                    drawCtrl.Draw(g);
                }
                else if (fastCtrl != null)
                {
                    fastCtrl.DrawFast(g);
                }
            }
            catch (Exception e)
            {
                TeltaNexLog.Log(e);
            }
            finally
            {
                g.Restore(state);
            }
        }

        /// <summary>
        /// Draws img into g within rect as layout asks, the way a control draws its background
        /// image: None at the top left, Tile repeated from the top left, Center in the middle,
        /// Stretch filling rect, Zoom as large as fits with its proportions kept, centred.
        /// </summary>
        public static void DrawBackgroundImageIntoGraphic(Graphics g, Image img, ImageLayout layout, Rectangle rect)
        {
            if (g == null || img == null || rect.Width <= 0 || rect.Height <= 0)
            {
                return;
            }
            int w = img.Width;
            int h = img.Height;
            switch (layout)
            {
                case ImageLayout.Tile:
                    using (TextureBrush brush = new TextureBrush(img, WrapMode.Tile))
                    {
                        // The tiles start at the rectangle's corner, not at the surface's.
                        brush.TranslateTransform(rect.X, rect.Y);
                        g.FillRectangle(brush, rect);
                    }
                    break;
                case ImageLayout.Center:
                    {
                        GraphicsState state = g.Save();
                        g.IntersectClip(rect);
                        g.DrawImage(img, rect.X + (rect.Width - w) / 2, rect.Y + (rect.Height - h) / 2, w, h);
                        g.Restore(state);
                    }
                    break;
                case ImageLayout.Stretch:
                    g.DrawImage(img, rect);
                    break;
                case ImageLayout.Zoom:
                    {
                        float scale = Math.Min((float)rect.Width / w, (float)rect.Height / h);
                        int zw = (int)(w * scale);
                        int zh = (int)(h * scale);
                        g.DrawImage(img, rect.X + (rect.Width - zw) / 2, rect.Y + (rect.Height - zh) / 2, zw, zh);
                    }
                    break;
                default:
                    {
                        GraphicsState state = g.Save();
                        g.IntersectClip(rect);
                        g.DrawImage(img, rect.X, rect.Y, w, h);
                        g.Restore(state);
                    }
                    break;
            }
        }

        /// <summary>
        /// After changed (a child in controls) was invalidated, repaints the part of every visible
        /// sibling in front of it that overlaps it, since those may show changed through their
        /// background. Containers in front rebuild their cached background.
        /// </summary>
        public static void UpdateOverlayingControls(Control.ControlCollection controls, Control changed)
        {
            if (controls == null || changed == null)
            {
                return;
            }
            int index = controls.IndexOf(changed);
            if (index <= 0)
            {
                return;
            }
            Rectangle bounds = changed.Bounds;
            for (int i = index - 1; i >= 0; i--)
            {
                Control sibling = controls[i];
                if (!sibling.Visible || !bounds.IntersectsWith(sibling.Bounds))
                {
                    continue;
                }
                IHProContainer container = sibling as IHProContainer;
                if (container != null)
                {
                    container.CreateBackgroundImage_Reset();
                }
                else
                {
                    Rectangle overlap = Rectangle.Intersect(bounds, sibling.Bounds);
                    overlap.Offset(-sibling.Left, -sibling.Top);
                    sibling.Invalidate(overlap);
                }
            }
        }

        /// <summary>
        /// Calls cb for every control in controls and, below each container, for every control it
        /// holds (the container walks its own children), passing args each time. Parents are
        /// called before their children.
        /// </summary>
        public static void WalkForm(Control.ControlCollection controls, FormWalkerCallback cb, object args)
        {
            if (controls == null || cb == null)
            {
                return;
            }
            Control[] children = new Control[controls.Count];
            controls.CopyTo(children, 0);
            foreach (Control child in children)
            {
                cb(child, args);
                IHProContainer container = child as IHProContainer;
                if (container != null)
                {
                    container.WalkForm(cb, args);
                }
            }
        }

        /// <summary>
        /// Passes a region button's mouse event on to the control beneath the pointer: the event
        /// happened inside sender's rectangle but outside its shape. The front-most other control
        /// under the pointer gets it, in its own coordinates; a region button only when the point
        /// is inside its shape.
        /// </summary>
        public static void RouteMouseEvent(Control.ControlCollection controls, IHProRegionButton sender, MouseEventArgs e, RoutedMouseEvent eventType)
        {
            Point pt;
            Control senderCtrl = SenderControl(sender);
            if (controls == null || e == null || !ToParent(senderCtrl, e, out pt))
            {
                return;
            }
            TeltaNexControl target = ControlAt(controls, pt, senderCtrl);
            if (target == null)
            {
                return;
            }
            MouseEventArgs local = new MouseEventArgs(e.Button, e.Clicks, pt.X - target.Left, pt.Y - target.Top, e.Delta);
            switch (eventType)
            {
                case RoutedMouseEvent.OnMouseDown:
                    target.OnMouseDownBackdoor(local);
                    break;
                case RoutedMouseEvent.OnMouseUp:
                    target.OnMouseUpBackdoor(local);
                    break;
                case RoutedMouseEvent.OnMouseClick:
                    target.OnMouseClickBackdoor(local);
                    break;
                case RoutedMouseEvent.OnMouseDoubleClick:
                    target.OnMouseDoubleClickBackdoor(local);
                    break;
                case RoutedMouseEvent.OnMouseMove:
                    target.OnMouseMoveBackdoor(local);
                    break;
            }
        }

        /// <summary>
        /// Tracks which control the pointer is over while it moves across region buttons: the
        /// front-most control whose shape (or, for other controls, rectangle) holds the point,
        /// sender included. When that changes, lastCtrl is told it was left and the new one that
        /// it was entered, and lastCtrl becomes the new one. A control other than sender also gets
        /// the move, in its own coordinates.
        /// </summary>
        public static void RouteMouseMove(Control.ControlCollection controls, IHProRegionButton sender, MouseEventArgs e, ref TeltaNexControl lastCtrl)
        {
            Point pt;
            Control senderCtrl = SenderControl(sender);
            if (controls == null || e == null || !ToParent(senderCtrl, e, out pt))
            {
                return;
            }
            TeltaNexControl target = ControlAt(controls, pt, null);
            if (target != lastCtrl)
            {
                if (lastCtrl != null && !lastCtrl.IsDisposed)
                {
                    lastCtrl.OnMouseLeaveBackdoor(EventArgs.Empty);
                }
                lastCtrl = target;
                if (target != null)
                {
                    target.OnMouseEnterBackdoor(EventArgs.Empty);
                }
            }
            if (target != null && target != senderCtrl)
            {
                target.OnMouseMoveBackdoor(new MouseEventArgs(e.Button, e.Clicks, pt.X - target.Left, pt.Y - target.Top, e.Delta));
            }
        }

        /// <summary>
        /// The pointer left a region button's rectangle: the control it was last over is told it
        /// was left, and forgotten, unless the pointer is still over that control's shape.
        /// </summary>
        public static void RouteMouseLeave(EventArgs e, ref TeltaNexControl lastCtrl)
        {
            if (lastCtrl == null)
            {
                return;
            }
            if (!lastCtrl.IsDisposed)
            {
                // The leave can arrive after the pointer already moved into the last control.
                Point local = lastCtrl.PointToClient(Control.MousePosition);
                if (Contains(lastCtrl, local))
                {
                    return;
                }
                lastCtrl.OnMouseLeaveBackdoor(e != null ? e : EventArgs.Empty);
            }
            lastCtrl = null;
        }

        private static Control SenderControl(IHProRegionButton sender)
        {
            if (sender == null)
            {
                return null;
            }
            Control ctrl = sender as Control;
            return (ctrl != null) ? ctrl : sender.DesignerControl;
        }

        /// <summary>
        /// The event's point in the coordinates of the sender's parent.
        /// </summary>
        private static bool ToParent(Control senderCtrl, MouseEventArgs e, out Point pt)
        {
            pt = Point.Empty;
            if (senderCtrl == null)
            {
                return false;
            }
            pt = new Point(e.X + senderCtrl.Left, e.Y + senderCtrl.Top);
            return true;
        }

        /// <summary>
        /// The front-most visible, enabled TeltaNexControl holding pt (parent coordinates), leaving
        /// out skip.
        /// </summary>
        private static TeltaNexControl ControlAt(Control.ControlCollection controls, Point pt, Control skip)
        {
            for (int i = 0; i < controls.Count; i++)
            {
                TeltaNexControl ctrl = controls[i] as TeltaNexControl;
                if (ctrl == null || ctrl == skip || !ctrl.Visible || !ctrl.Enabled || !ctrl.Bounds.Contains(pt))
                {
                    continue;
                }
                if (Contains(ctrl, new Point(pt.X - ctrl.Left, pt.Y - ctrl.Top)))
                {
                    return ctrl;
                }
            }
            return null;
        }

        /// <summary>
        /// True when local (in ctrl's coordinates) is inside ctrl: inside its shape for a region
        /// button, inside its rectangle otherwise.
        /// </summary>
        private static bool Contains(TeltaNexControl ctrl, Point local)
        {
            IHProRegionButton region = ctrl as IHProRegionButton;
            if (region != null)
            {
                return region.HitTest(local.X, local.Y);
            }
            return ctrl.ClientRectangle.Contains(local);
        }
    }
}
