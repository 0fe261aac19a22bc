/*
 * Base for configured dictionaries: Order and Visible come from the configuration, and subclasses
 * supply the filter groups. MakeFilterString turns checked bits into an expression, joining the
 * bits of a group with '|', wrapping each group in parentheses and joining groups with '&', and
 * caches it in Filter. ResultFound and IsSearching raise their change events on every assignment,
 * even when the value is unchanged.
 */
using System;
using System.Configuration;
using RenneNex.MELLETRA.Repository.Ini;
using RenneNex.MELLETRA.Repository.Torromex;
using RenneNex.MELLETRA.Repository;
using RenneNex.MELLETRA.Model.MELLETRAArgument;

namespace RenneNex.MELLETRA.Model.MELLETRAUserSetting
{
  public abstract class BaseDictionaryElement : ConfigurationElement
  {
    private EventHandler<EventArgs> _resultFoundChanged;
    private EventHandler<EventArgs> _isSearchingChanged;
    private bool _resultFound = false;
    private bool _isSearching = false;
    private bool _delim = false;

    [ConfigurationProperty("order", IsRequired = true)]
    public Int32 Order
    {
      get { return (Int32)this["order"]; }
      set { this["order"] = value; }
    }

    [ConfigurationProperty("visible", IsRequired = true, DefaultValue = true)]
    public bool Visible
    {
      get { return (bool)this["visible"]; }
      set { this["visible"] = value; }
    }

    public abstract GroupFilterCollection Filters { get; }

    public event EventHandler<EventArgs> ResultFoundChanged
    {
      add { _resultFoundChanged += value; }
      remove { _resultFoundChanged -= value; }
    }

    public event EventHandler<EventArgs> IsSearchingChanged
    {
      add { _isSearchingChanged += value; }
      remove { _isSearchingChanged -= value; }
    }

    /// <summary>
    /// True as soon as any group has at least one checked bit.
    /// </summary>
    public bool GroupFilterOn
    {
      get
      {
        foreach (GroupElement item in this.Filters)
        {
          if (this.CheckFilterGroup(item.Group))
            return true;
        }
        return false;
      }
    }

    private bool CheckFilterGroup(BitCollection group)
    {
      foreach (BitElement groupItem in group)
      {
        if (groupItem.Checked)
        {
          return true;
        }
      }
      return false;
    }

    /// <summary>
    /// Example: group A with bits 1 and 3 checked and group B with bit 2 gives "(A1|A3)&amp;(B2)",
    /// where each part is that group's FilterBitToHexString. A non-empty Filter is returned as is,
    /// so callers clear it to force a rebuild.
    /// </summary>
    public string MakeFilterString()
    {
        //if already filter is present return
        if(!string.IsNullOrEmpty(this.Filter))
        {
            return this.Filter;
        }

      foreach (GroupElement item in this.Filters)
      {
        string filtergroup = "";
        if (CheckFilterGroup(item.Group))
        {
          foreach (BitElement bit in item.Group)
          {
            if (bit.Checked)
            {
              this.AddFilter(item.FilterBitToHexString(bit.Number), ref filtergroup);
            }
          }
          this.StartNewGroup(filtergroup);
        }
      }
      this._delim = false;
      Trace.Instance.Verbose("BaseDictionarySection MakeFilterString :'{0}'", this.Filter);
      return this.Filter;
    }

    /// <summary>
    /// Writes nothing unless AddFilter has added a bit since the last group; resetting _delim lets
    /// the next group start without a leading '|'.
    /// </summary>
    public void StartNewGroup(string filterGroup)
    {
      if (!this._delim)
        return;
      if (string.IsNullOrEmpty(this.Filter))
        this.Filter = "(" + filterGroup + ")";
      else
        this.Filter += "&(" + filterGroup + ")";
      _delim = false;
    }

    public void AddFilter(string newfilter, ref string filterGroup)
    {
      // The first bit of a group only sets _delim; each further bit is preceded by '|'.
      if (_delim)
        filterGroup = filterGroup + "|";
      else
        _delim = true;
      filterGroup = filterGroup + newfilter;
    }

    public string Filter { get; set; }

    public bool ResultFound
    {
      get
      {
        return _resultFound;
      }

      set
      {
        _resultFound = value;
        // Handlers run on the thread that assigns the property.
        if (_resultFoundChanged != null)
        {
          _resultFoundChanged(this, new EventArgs());
        }
      }
    }

    public bool IsSearching
    {
      get
      {
        return _isSearching;
      }

      set
      {
        _isSearching = value;
        if (_isSearchingChanged != null)
        {
          _isSearchingChanged(this, new EventArgs());
        }
      }
    }
  }
}
