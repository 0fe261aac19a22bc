using System;

namespace RenneNex.MELLETRA.Model
{
    /// <summary>
    /// Holds one result data
    /// </summary>
    public class ResultData : System.IComparable
    {
        // Fields
        public int _index;
        /// <summary>
        /// Both fields are public and can be changed directly, in addition to the properties.
        /// </summary>
        public string _value;

        // Constructors
        public ResultData(int index, string value)
        {
            _index = index;
            _value = value;
        }

        /// <summary>Compare two resultdata using the CompareTo command.</summary>
        /// <param name="obj">The object (resultdata) to compare.</param>
        /// <returns>Returns an interger.</returns>
        public int CompareTo(object obj)
        {
            // obj must be a ResultData. Results are ordered by Value using the current culture's
            // string comparison, and Index plays no part. A null Value on this instance throws.
            ResultData other = (ResultData)obj;
            return (this.Value.CompareTo(other.Value));
        }

        // Properties

        /// <summary>Gets and sets a string.</summary>
        /// <value>Returns and sets a string.</value>
        public string Value
        {
            get { return _value; }
            set { _value = value; }
        }

        ///<summary>Gets and sets an integer.</summary>
        /// <value>Returns and sets an integer.</value>
        public int Index
        {
            get { return _index; }
            set { _index = value; }
        }

    }
}
