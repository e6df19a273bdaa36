/*
 * Wraps the native certificate store: it declares the store's entry points, copies a native linked
 * list of certificates into certificateMetadata objects, and loads each certificate's fields and
 * validity on demand. The caller lists certificates through one native instance and hands the list
 * head and count to GetCertLists. Each object keeps only a path and a title; its GetMetadata later
 * opens a fresh instance, loads the certificate by path, reads every field, then frees what it
 * allocated. GetField and GetFieldTitle then pair each stored value with a localized label.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using SettingCertificates.res.locale;

internal static partial class Interop
{
    /// <summary>
    /// Calls into the native certificate service library.
    /// </summary>
    internal static class CertSvc
    {
        private const string Library = "certstore";

        /// <summary>
        /// The native calls signal success with 1, not 0; every check here compares with this
        /// constant.
        /// </summary>
        internal const int CERTSVC_SUCCESS = 1;

        internal enum CertStoreType
        {
            ALL_STORE = 1
        }

        /// <summary>
        /// GetMetadata fetches every member of this enum and GetFieldTitle gives each one a label,
        /// so a new member is loaded automatically and, unless it gets its own case, is labelled as
        /// a public key.
        /// </summary>
        internal enum CertificateField
        {
            CERTSVC_SUBJECT_COMMON_NAME,
            CERTSVC_SUBJECT_ORGANIZATION_NAME,
            CERTSVC_ISSUER_COMMON_NAME,
            CERTSVC_ISSUER_ORGANIZATION_NAME,
            CERTSVC_VERSION,
            CERTSVC_SERIAL_NUMBER,
            CERTSVC_SIGNATURE_ALGORITHM,
            CERTSVC_KEY_USAGE,
            CERTSVC_KEY
        }

        /// <summary>One entry of a native certificate list.</summary>
        [StructLayout(LayoutKind.Sequential)]
        private struct CertListItem
        {
            /// <summary>
            /// The sequential layout must mirror the native item: two UTF-8 string pointers, then
            /// the pointer to the next item, which is zero at the end of the list.
            /// </summary>
            public IntPtr path;
            public IntPtr title;
            public IntPtr next;
        }

        [DllImport(Library, EntryPoint = "cs_instance_new")]
        internal static extern int InstanceNew(out IntPtr instance);

        [DllImport(Library, EntryPoint = "cs_instance_free")]
        internal static extern void InstanceFree(IntPtr instance);

        [DllImport(Library, EntryPoint = "cs_list_all")]
        internal static extern int GetPKCS12CertificateListFromStore(IntPtr instance, CertStoreType storeType, int isRootApp, out IntPtr certList, out int count);

        [DllImport(Library, EntryPoint = "cs_list_end_user")]
        internal static extern int GetPKCS12UserCertificateListFromStore(IntPtr instance, CertStoreType storeType, out IntPtr certList, out int count);

        [DllImport(Library, EntryPoint = "cs_list_free")]
        internal static extern int FreePKCS12CertificateListFromStore(IntPtr instance, out IntPtr certList);

        [DllImport(Library, EntryPoint = "cs_load")]
        private static extern int CertificateLoad(IntPtr instance, string path, out IntPtr certificate);

        [DllImport(Library, EntryPoint = "cs_cert_free")]
        private static extern void CertificateFree(IntPtr certificate);

        /// <summary>
        /// Returns a native UTF-8 string, which GetMetadata copies and then frees with StringFree.
        /// </summary>
        [DllImport(Library, EntryPoint = "cs_get_field")]
        private static extern IntPtr CertificateGetField(IntPtr certificate, CertificateField field);

        [DllImport(Library, EntryPoint = "cs_string_free")]
        private static extern void StringFree(IntPtr text);

        [DllImport(Library, EntryPoint = "cs_get_info")]
        private static extern int CertificateGetInfo(IntPtr certificate, out long notBefore, out long notAfter, out int rootCa);

        /// <summary>
        /// Copies the native list into managed objects, so they outlive the list and its instance.
        /// </summary>
        internal static List<certificateMetadata> GetCertLists(IntPtr instance, IntPtr certList, int count)
        {
            var certificates = new List<certificateMetadata>();
            // Follows the next pointers until the zero pointer or until count entries are copied,
            // whichever comes first: with count 3 and five linked items, three are returned; with
            // count 0, none.
            for (IntPtr item = certList; item != IntPtr.Zero && certificates.Count < count;)
            {
                var entry = Marshal.PtrToStructure<CertListItem>(item);
                // Each string is copied into a managed string; a zero pointer becomes null.
                certificates.Add(new certificateMetadata(Marshal.PtrToStringUTF8(entry.path), Marshal.PtrToStringUTF8(entry.title)));
                item = entry.next;
            }
            return certificates;
        }

        internal class certificateMetadata
        {
            private readonly string path;
            /// <summary>
            /// Empty until GetMetadata succeeds; it is keyed by field, so a second load overwrites
            /// the earlier values.
            /// </summary>
            private readonly Dictionary<CertificateField, string> fields = new Dictionary<CertificateField, string>();

            internal string title;
            /// <summary>
            /// The validity dates are in UTC and are set by GetMetadata; they keep their earlier
            /// values when the info call fails.
            /// </summary>
            internal DateTime before;
            internal DateTime after;
            internal int rootCa;

            internal certificateMetadata(string path, string title)
            {
                this.path = path;
                this.title = title;
            }

            /// <summary>
            /// Loads the certificate's fields from the store with an instance of its own, since the
            /// list's instance is freed once the lists are copied.
            /// </summary>
            internal bool GetMetadata()
            {
                // Without an instance nothing is loaded, and the stored fields stay as they were.
                if (InstanceNew(out IntPtr instance) != CERTSVC_SUCCESS)
                {
                    return false;
                }
                bool loaded = CertificateLoad(instance, path, out IntPtr certificate) == CERTSVC_SUCCESS;
                if (loaded)
                {
                    foreach (CertificateField field in Enum.GetValues(typeof(CertificateField)))
                    {
                        IntPtr text = CertificateGetField(certificate, field);
                        // The text is copied into a managed string before its native buffer is
                        // freed.
                        fields[field] = Marshal.PtrToStringUTF8(text);
                        StringFree(text);
                    }
                    if (CertificateGetInfo(certificate, out long notBefore, out long notAfter, out rootCa) == CERTSVC_SUCCESS)
                    {
                        // The native times are seconds since the Unix epoch; for example, 86400
                        // becomes 2 January 1970, 00:00 UTC.
                        before = DateTimeOffset.FromUnixTimeSeconds(notBefore).UtcDateTime;
                        after = DateTimeOffset.FromUnixTimeSeconds(notAfter).UtcDateTime;
                    }
                    // The certificate, which was loaded through the instance, is freed before the
                    // instance itself.
                    CertificateFree(certificate);
                }
                InstanceFree(instance);
                // True means the certificate loaded; a failed info call still returns true, with
                // the dates unchanged.
                return loaded;
            }

            internal string GetField(CertificateField field)
            {
                // Gives an empty string for a field that is not stored, such as every field before
                // GetMetadata; a field stored as null returns null.
                return fields.TryGetValue(field, out string value) ? value : "";
            }

            internal string GetFieldTitle(CertificateField field)
            {
                // Subject and issuer fields share the common-name and organisation labels;
                // CERTSVC_KEY and any other value get the public key label.
                switch (field)
                {
                    case CertificateField.CERTSVC_SUBJECT_COMMON_NAME:
                    case CertificateField.CERTSVC_ISSUER_COMMON_NAME:
                        return Resources.IDS_ST_BODY_COMMON_NAME_C;
                    case CertificateField.CERTSVC_SUBJECT_ORGANIZATION_NAME:
                    case CertificateField.CERTSVC_ISSUER_ORGANIZATION_NAME:
                        return Resources.IDS_ST_BODY_ORGANISATION_C;
                    case CertificateField.CERTSVC_VERSION:
                        return Resources.IDS_ST_BODY_VERSION_C;
                    case CertificateField.CERTSVC_SERIAL_NUMBER:
                        return Resources.IDS_ST_BODY_SERIAL_NUMBER_COLON;
                    case CertificateField.CERTSVC_SIGNATURE_ALGORITHM:
                        return Resources.IDS_ST_BODY_SIGNATURE_ALGORITHM_C;
                    case CertificateField.CERTSVC_KEY_USAGE:
                        return Resources.IDS_ST_BODY_KEY_USAGE_C;
                    default:
                        return Resources.IDS_ST_BODY_PUBLIC_KEY_C;
                }
            }
        }
    }
}
