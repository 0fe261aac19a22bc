/*
 * Holds the result of one license check as a plain data object: validity and admit-request flags,
 * license, computer and service identifiers, two integer time values and an error text. Every
 * property only reads or writes its private backing field, with no checks.
 */
using System;
using System.Xml.Serialization;
using System.Management;
using System.Security.Cryptography;

namespace RenneNex.MELLETRA.Repository.License
{
    public class LicenseESD
    {
        /// <summary>
        /// Sets nothing, so a new instance starts with both flags false, all strings null and both
        /// integers zero.
        /// </summary>
        public LicenseESD()
        {
        }
        private bool _valid;
        public bool valid { get { return _valid; } set { _valid = value; } }

        //Can admit requests
        private bool _active;
        public bool active { get { return _active; } set { _active = value; } } // admit request
        //License UID
        private string _uid; // unique ID (license serial, computer ID, application)
        public string uid { get { return _uid; } set { _uid = value; } } // license serial, computer ID, application

        private string _computerID;
        public string computerID { get { return _computerID; } set { _computerID = value; } }
        private string _serviceName;
        public string serviceName { get { return _serviceName; } set { _serviceName = value; } }
        private Int32 _sysdate;
        /// <summary>
        /// The class keeps sysdate and validTo as separate 32-bit values and never compares them
        /// itself.
        /// </summary>
        public Int32 sysdate { get { return _sysdate; } set { _sysdate = value; } }
        private Int32 _validTo;
        public Int32 validTo { get { return _validTo; } set { _validTo = value; } }

        private string _errorDescription;
        public String errorDescription { get { return _errorDescription; } set { _errorDescription = value; } }
    }
}
