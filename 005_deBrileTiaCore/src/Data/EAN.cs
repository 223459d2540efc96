namespace de.BrileTia.Core.Data {
    /// <summary>
    /// Validates EAN barcode numbers by recomputing the check digit from all digits before the
    /// last.
    /// </summary>
    public static class EAN {
        /// <summary>
        /// Checks if a EAN number is valid
        /// </summary>
        /// <param name="ean">
        /// EAN number (12 or 13 numbers long)
        /// </param>
        /// <returns>
        /// <see langword="true"/> if <paramref name="ean"/> is a valid EAN
        /// <see langword="false"/> if <paramref name="ean"/>  is null, the wrong size or a wrong checksum)
        /// </returns>
        public static bool Validate(string ean) {
            if (ean == null) {
                return false;
            }

            // Only 12 and 13 digit inputs are accepted. Characters are not checked to be digits,
            // so a non-digit character feeds its code offset from '0' into the sum.
            if (ean.Length != 12 && ean.Length != 13) {
                return false;
            }

            // calculate checksum
            int checksum = 0;
            for (int i = 0; i < ean.Length - 1; i++) {
                var digit = ean[i] - '0';
                // The weight depends on distance from the check digit, counted from the right.
                // Digits at odd distance are weighted 3 and the rest 1, so 12 and 13 digit codes
                // share the same rule. For example, "4006381333931" weights give a sum of 89, and
                // (10 - 9) % 10 = 1 matches the last digit.
                if ((ean.Length - 1 - i) % 2 != 0) {
                    digit *= 3;
                }

                checksum += digit;
            }

            // invert checksum
            checksum = (10 - checksum % 10) % 10;

            return ean[ean.Length - 1] - '0' == checksum;
        }
    }
}
