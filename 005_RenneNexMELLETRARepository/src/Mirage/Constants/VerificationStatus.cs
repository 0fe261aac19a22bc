using System;

namespace RenneNex.MELLETRA.Repository.Mirage.Constants
{
    /// <summary>
    /// Plain Int32 constants rather than an enum, so values compare directly with integer fields.
    /// </summary>
    public class VerificationStatus
    {
        /// <summary>
        /// The dataset is no longer “all new”: it has comes under verification and is now permanent. One might say the grass has frozen.
        /// </summary>
        public const Int32 Frozen = 2;
    }
}
