// Stand-in for the third-party GlacialComponents.Controls.GlacialList, which no registry serves.
// Written from the calls of the simulator's main window only: a ListView inside shows the rows in
// their columns and lets the user select them; the look-only properties just keep their values.
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

namespace GlacialComponents.Controls
{
	public enum ColumnControlTypes { None }

	public enum ColumnSortState { Ascending }

	public enum GLGridStyles { gridSolid }

	public enum GLHeaderStyles { Normal }

	public class ChangedEventArgs : EventArgs
	{
	}

	public class GLColumn
	{
		public ArrayList ActiveControlItems;
		public ColumnControlTypes ControlType;
		public int ImageIndex;
		public ColumnSortState LastSortState;
		public string Name;
		public string Text;
		public ContentAlignment TextAlignment;
		public int Width;
	}

	public class GLSubItem
	{
		internal ListViewItem Row;
		internal ListViewItem.ListViewSubItem Shown;
		private Control _Control;
		private bool _ForceText;

		public string Text
		{
			get { return Shown.Text; }
			set { Shown.Text = value; }
		}

		/// <summary>A control shown over the cell until ForceText is set.</summary>
		public Control Control
		{
			get { return _Control; }
			set
			{
				_Control = value;
				_ForceText = false;
				if (value != null && Row.ListView != null)
				{
					Row.ListView.Controls.Add(value);
					value.Bounds = Shown.Bounds;
				}
			}
		}

		public bool ForceText
		{
			get { return _ForceText; }
			set
			{
				_ForceText = value;
				if (value && _Control != null && _Control.Parent != null)
					_Control.Parent.Controls.Remove(_Control);
			}
		}
	}

	public class GLItem
	{
		internal ListViewItem Row = new ListViewItem();
		private GLSubItem[] _SubItems;

		internal GLItem(string text, int columns)
		{
			Row.Tag = this;
			Row.Text = text;
			_SubItems = new GLSubItem[Math.Max(columns, 1)];
			for (int i = 0; i < _SubItems.Length; i++)
			{
				if (i > 0)
					Row.SubItems.Add("");
				_SubItems[i] = new GLSubItem();
				_SubItems[i].Shown = Row.SubItems[i];
				_SubItems[i].Row = Row;
			}
		}

		public GLSubItem[] SubItems { get { return _SubItems; } }
	}

	public class GLColumnCollection
	{
		private GlacialList _Owner;

		internal GLColumnCollection(GlacialList owner) { _Owner = owner; }

		public void AddRange(GLColumn[] columns)
		{
			foreach (GLColumn column in columns)
				_Owner.View.Columns.Add(column.Text, column.Width);
		}
	}

	public class GLItemCollection : IEnumerable
	{
		private GlacialList _Owner;
		private ArrayList _Items = new ArrayList();

		internal GLItemCollection(GlacialList owner) { _Owner = owner; }

		public int Count { get { return _Items.Count; } }

		public GLItem this[int index] { get { return (GLItem)_Items[index]; } }

		public GLItem Add(string text)
		{
			GLItem item = new GLItem(text, _Owner.View.Columns.Count);
			_Items.Add(item);
			_Owner.View.Items.Add(item.Row);
			return item;
		}

		public void Remove(int index)
		{
			GLItem item = this[index];
			_Items.RemoveAt(index);
			item.Row.Remove();
		}

		public int FindItemIndex(GLItem item)
		{
			return _Items.IndexOf(item);
		}

		public void Clear()
		{
			_Items.Clear();
			_Owner.View.Items.Clear();
		}

		public IEnumerator GetEnumerator()
		{
			// a copy, so that a loop may remove what it visits
			return ((ArrayList)_Items.Clone()).GetEnumerator();
		}
	}

	public class GlacialList : UserControl
	{
		internal ListView View = new ListView();
		private GLColumnCollection _Columns;
		private GLItemCollection _Items;

		public delegate void ChangedEventHandler(object source, ChangedEventArgs e);

		/// <summary>Raised when the selection changes.</summary>
		public event ChangedEventHandler ItemChangedEvent;

		public GlacialList()
		{
			_Columns = new GLColumnCollection(this);
			_Items = new GLItemCollection(this);
			View.View = System.Windows.Forms.View.Details;
			View.FullRowSelect = true;
			View.HideSelection = false;
			View.Dock = DockStyle.Fill;
			View.SelectedIndexChanged += new EventHandler(OnSelectedIndexChanged);
			Controls.Add(View);
		}

		private void OnSelectedIndexChanged(object sender, EventArgs e)
		{
			if (ItemChangedEvent != null)
				ItemChangedEvent(this, new ChangedEventArgs());
		}

		public GLColumnCollection Columns { get { return _Columns; } }

		public GLItemCollection Items { get { return _Items; } }

		public ArrayList SelectedItems
		{
			get
			{
				ArrayList selected = new ArrayList();
				foreach (ListViewItem row in View.SelectedItems)
					selected.Add(row.Tag);
				return selected;
			}
		}

		public ArrayList SelectedIndicies
		{
			get
			{
				ArrayList selected = new ArrayList();
				foreach (int index in View.SelectedIndices)
					selected.Add(index);
				return selected;
			}
		}

		public override ContextMenu ContextMenu
		{
			get { return View.ContextMenu; }
			set { View.ContextMenu = value; }
		}

		public bool AllowMultiselect
		{
			get { return View.MultiSelect; }
			set { View.MultiSelect = value; }
		}

		public bool FullRowSelect
		{
			get { return View.FullRowSelect; }
			set { View.FullRowSelect = value; }
		}

		public ImageList ImageList
		{
			get { return View.SmallImageList; }
			set { View.SmallImageList = value; }
		}

		// Look-only settings of the real control: kept, not drawn.
		public bool AllowColumnResize { get; set; }
		public Color AlternateBackground { get; set; }
		public bool AlternatingColors { get; set; }
		public bool AutoHeight { get; set; }
		public bool AutoSort { get; set; }
		public GLItem FocusedItem { get; set; }
		public GLGridStyles GLGridLines { get; set; }
		public Color GridColor { get; set; }
		public int HeaderHeight { get; set; }
		public GLHeaderStyles HeaderStyle { get; set; }
		public bool HeaderVisible { get; set; }
		public bool HeaderWordWrap { get; set; }
		public int HotColumnIndex { get; set; }
		public int HotItemIndex { get; set; }
		public bool HotTracking { get; set; }
		public Color HotTrackingColor { get; set; }
		public int ItemHeight { get; set; }
		public bool ItemWordWrap { get; set; }
		public int MaxHeight { get; set; }
		public Color SelectedTextColor { get; set; }
		public Color SelectionColor { get; set; }
		public bool ShowBorder { get; set; }
		public bool ShowFocusRect { get; set; }
		public int SortIndex { get; set; }
		public Color SuperFlatHeaderColor { get; set; }
	}
}
