/*
 * Reads the device's certificate lists through the native certificate service and shows them as a
 * home-screen widget with three levels of pages. Program registers WidgetSettingCertificates under
 * its widget id and exits the app when a Back or Escape key is pressed down. When the widget is
 * created it loads both lists into fields first, then puts a root view on the window and pushes
 * the category page onto the window's navigator. Pages further down are built only when a row is
 * clicked: a category row pushes a list page, and a certificate row pushes a details page. The
 * details page reads the certificate's metadata again on each click.
 */
using System;
using System.Collections.Generic;

using Tizen;
using Tizen.Applications;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.NUI.Components;
using System.Diagnostics;


namespace SettingCertificates {
    public class Program : NUIWidgetApplication {
        /// <summary>
        /// Tag for the log lines written by the application class; the widget class logs under its
        /// own tag.
        /// </summary>
        internal static readonly string LogTag = "SettingMain.Program";
        public
        Program(Dictionary<System.Type, string>widgetSet) : base(widgetSet) {
        }      
        /// <summary>
        /// Runs once at startup and subscribes to key events on the main window, so the back
        /// handling below covers the whole app.
        /// </summary>
        protected override void OnCreate() {
            base.OnCreate();
            Window.Instance.KeyEvent += OnKeyEvent;
            Log.Debug(LogTag, "OnCreate SettingMain");
        }

        /// <summary>
        /// Acts only on the Down state, so one press calls Exit once and the matching Up event does
        /// nothing. Both the Tizen hardware back key name and Escape close the app.
        /// </summary>
        public void OnKeyEvent(object sender, Window.KeyEventArgs e) {
            if(e.Key.State == Key.StateType.Down) {
                if(e.Key.KeyPressedName == "XF86Back" || e.Key.KeyPressedName == "Escape") {
                    Exit();
                }
            }
        }

        /// <summary>
        /// Maps the widget class to its widget id string before Run, because the base class creates
        /// widget instances from this dictionary. Run blocks for the life of the app.
        /// </summary>
        static void Main(string[] args) {
            Log.Debug(LogTag, "Main SettingMain");
            Dictionary<Type, string> widgetSet = new Dictionary<Type, string>();
            widgetSet.Add(typeof(WidgetSettingCertificates), "certificates@org.tizen.cssetting-certificates");
            Program program=new Program(widgetSet);
            program.Run(args);
        }
    }

    class WidgetSettingCertificates : Widget {
        /// <summary>
        /// Full-window white view that is added to the default layer before any page is pushed.
        /// </summary>
        protected View _rootView;

        /// <summary>
        /// Filled once by CreateCertList during OnCreate and read by the category rows' click
        /// handlers. If a native call fails, the list stays null, and CreateSecondPage shows its
        /// empty-state row for that category.
        /// </summary>
        private List<Interop.CertSvc.certificateMetadata> _rootCA = null, _userCert = null;

        internal static string LogTag = "SettingMain.Certificate";

        /// <summary>
        /// The window's default navigator; every page push in this class goes through it, so the
        /// stack order is category page, then list page, then details page.
        /// </summary>
        private Navigator _navigator;

        public WidgetSettingCertificates() {

        }

        private void log(string str) {
            Log.Debug(LogTag, str);
        }

        /// <summary>
        /// Certificates are loaded before any page is built, so the lists are already set when a
        /// category row is clicked. CreateCertList's bool result is not checked here; a failure
        /// only shows up as an empty list page.
        /// </summary>
        protected override void OnCreate(string contentInfo, Window window) {
            Bundle bundle = Bundle.Decode(contentInfo);

            CreateCertList();

            _rootView = new View {
                BackgroundColor = Color.White,
                Size2D = window.Size,
                PivotPoint = PivotPoint.Center,
                WidthSpecification = LayoutParamPolicies.MatchParent,
                HeightSpecification = LayoutParamPolicies.MatchParent
            };
            window.GetDefaultLayer().Add(_rootView);

            // The first page is pushed only after the root view is on the layer, and it becomes
            // the bottom of the navigator's stack.
            _navigator = window.GetDefaultNavigator();
            _navigator.Push(CreateFirstPage());
        }

        /// <summary>
        /// Builds the top page with two rows, one per category. Each click builds a fresh list page
        /// from the field's current value, so nothing is cached between clicks.
        /// </summary>
        private ContentPage CreateFirstPage() {
            ScrollableBase scrollableBase = CreateScrollableBase();

            scrollableBase.WidthSpecification = LayoutParamPolicies.MatchParent;
            scrollableBase.HeightSpecification = LayoutParamPolicies.MatchParent;

            DefaultLinearItem trusted_root_categoryLinearItem = new DefaultLinearItem() {
                WidthSpecification = LayoutParamPolicies.MatchParent,
                HeightSpecification = LayoutParamPolicies.MatchParent,
                Text = SettingCertificates.res.locale.Resources.IDS_ST_BODY_TRUSTED_ROOT_CA_CERTIFICATES_ABB
            };
            trusted_root_categoryLinearItem.IsSelectable = false;
            // Extents are start, end, top and bottom, so rows are inset 20 on each side and spaced
            // 1 apart, which shows the grey page background as a thin line between them.
            trusted_root_categoryLinearItem.Margin = new Extents(20, 20, 1, 1);
            trusted_root_categoryLinearItem.BackgroundColor = Color.White;
            trusted_root_categoryLinearItem.CornerRadius = new Vector4(10.0f, 10.0f, 10.0f, 10.0f);
            trusted_root_categoryLinearItem.Clicked += (o, e) => {
                // Passes the list from the all-store PKCS12 query made in CreateCertList, under
                // the trusted root CA title.
                _navigator.Push(CreateSecondPage(SettingCertificates.res.locale.Resources.IDS_ST_BODY_TRUSTED_ROOT_CA_CERTIFICATES_ABB, _rootCA));
            };
            scrollableBase.Add(trusted_root_categoryLinearItem);

            DefaultLinearItem user_categoryLinearItem = new DefaultLinearItem() {
                WidthSpecification = LayoutParamPolicies.MatchParent,
                HeightSpecification = LayoutParamPolicies.MatchParent,
                Text = SettingCertificates.res.locale.Resources.IDS_ST_BODY_USER_CERTIFICATES
            };
            user_categoryLinearItem.IsSelectable = false;
            user_categoryLinearItem.Margin = new Extents(20, 20, 1, 1);
            user_categoryLinearItem.BackgroundColor = Color.White;
            user_categoryLinearItem.CornerRadius = new Vector4(10.0f, 10.0f, 10.0f, 10.0f);
            user_categoryLinearItem.Clicked += (o, e) => {
                // Passes the list from the user-certificate query, which may be null if that query
                // failed.
                _navigator.Push(CreateSecondPage(SettingCertificates.res.locale.Resources.IDS_ST_BODY_USER_CERTIFICATES, _userCert));
            };
            scrollableBase.Add(user_categoryLinearItem);

            ContentPage contentPage = CreateContentPage(SettingCertificates.res.locale.Resources.IDS_ST_HEADER_MANAGE_CERTIFICATES_ABB, scrollableBase);
            // Turning off automatic navigation content lets the custom button set below replace
            // the app bar's default back control on this bottom page.
            contentPage.AppBar.AutoNavigationContent = false;

            contentPage.WidthSpecification = LayoutParamPolicies.MatchParent;
            contentPage.HeightSpecification = LayoutParamPolicies.MatchParent;

            // The button takes the theme's AppBar back-button style, so it looks like the standard
            // back control.
            Button button = new Button(((AppBarStyle)ThemeManager.GetStyle("Tizen.NUI.Components.AppBar")).BackButton);
            button.Clicked += (o, e) => {
                // Rather than popping the navigator, which holds only this page here, it sends a
                // bundle with WIDGET_ACTION set to POP to the widget's host through
                // SetContentInfo.
                Bundle bundle = new Bundle();
                bundle.AddItem("WIDGET_ACTION", "POP");
                SetContentInfo(bundle.Encode());

            };
            contentPage.AppBar.NavigationContent = button;
            return contentPage;
        }

        /// <summary>
        /// Builds a scrolling list with one row per certificate, in list order, under the given
        /// title. A null list and an empty list lead to the same single centred "no certificate
        /// found" row, and the method returns early without reaching the loop.
        /// </summary>
        private ContentPage CreateSecondPage(string title, List<Interop.CertSvc.certificateMetadata> certificates)
        {
            ScrollableBase scrollableBase = CreateScrollableBase();

            scrollableBase.BackgroundColor = new Color("#EFEFEF");

            if (certificates is null || certificates.Count is 0)
            {
                DefaultLinearItem no_certificateLinearItem = new DefaultLinearItem() {

                    WidthSpecification = LayoutParamPolicies.MatchParent,
                    Text = SettingCertificates.res.locale.Resources.IDS_ST_TPOP_NO_CERTIFICATE_FOUND_DETAIL,
                };
                no_certificateLinearItem.IsSelectable = false;
                no_certificateLinearItem.Margin = new Extents(20, 20, 1, 1);
                no_certificateLinearItem.BackgroundColor = Color.White;
                no_certificateLinearItem.CornerRadius = new Vector4(10.0f, 10.0f, 10.0f, 10.0f);
                no_certificateLinearItem.CellHorizontalAlignment = HorizontalAlignmentType.Center;
                no_certificateLinearItem.CellVerticalAlignment = VerticalAlignmentType.Center;
                // The placeholder row is set to fill the parent's height, and with centred cell
                // alignment its text sits in the middle of the page.
                no_certificateLinearItem.HeightSpecification = LayoutParamPolicies.MatchParent;
                scrollableBase.Add(no_certificateLinearItem);
                return CreateContentPage(title, scrollableBase);
            }
            
            foreach (Interop.CertSvc.certificateMetadata cert in certificates)
            {
                DefaultLinearItem certificateLinearItem = new DefaultLinearItem()
                {
                    WidthSpecification = LayoutParamPolicies.MatchParent,
                    HeightSpecification = LayoutParamPolicies.MatchParent,
                    Text = cert.title
                };
                certificateLinearItem.IsSelectable = false;
                certificateLinearItem.Margin = new Extents(20, 20, 1, 1);
                certificateLinearItem.BackgroundColor = Color.White;
                certificateLinearItem.CornerRadius = new Vector4(10.0f, 10.0f, 10.0f, 10.0f);
                // Each iteration of a C# foreach gets its own cert variable, so every row's
                // handler opens the details of its own certificate, not the last one in the list.
                certificateLinearItem.Clicked += (o, e) => {
                    _navigator.Push(CreateCertDetails(cert));
                };
                scrollableBase.Add(certificateLinearItem);
            }

            return CreateContentPage(title, scrollableBase);
        }

        /// <summary>
        /// Builds the details page from fixed groups of fields in this order: owner name and
        /// organisation, issuer name and organisation, version, validity dates, serial number,
        /// signature algorithm, key usage, the CA flag, and the key. Every field becomes a pair of
        /// labels: a title at 1.2 scale, then the value in bold.
        /// </summary>
        private ContentPage CreateCertDetails(Interop.CertSvc.certificateMetadata cert)
        {
            // Runs first, before any field, date or flag of the certificate is read below. It runs
            // on every click, because the page is rebuilt each time.
            cert.GetMetadata();

            ScrollableBase scrollableBase = CreateScrollableBase();

            scrollableBase.BackgroundColor = new Color("#EFEFEF");



            PropertyMap propertyMap = new PropertyMap();
            // One bold style map shared by the section headers and all value labels on this page.
            propertyMap.Add("weight", new PropertyValue("bold"));

            DefaultLinearItem use_certificateLinearItem = new DefaultLinearItem()
            {
                WidthSpecification = LayoutParamPolicies.MatchParent,
                Text = "    Use certificate"
            };
            use_certificateLinearItem.IsSelectable = false;
            use_certificateLinearItem.BackgroundColor = Color.White;
            use_certificateLinearItem.Margin = new Extents(20, 20, 1, 0);
            use_certificateLinearItem.CornerRadius = new Vector4(10.0f, 10.0f, 10.0f, 10.0f);
            scrollableBase.Add(use_certificateLinearItem);

            // Section headers have no white background and a margin of 6 above and below, so they
            // stand apart from the white rows.
            TextLabel ownerTextLabel = new TextLabel
            {
                Text = "    " + SettingCertificates.res.locale.Resources.IDS_SCP_BODY_OWNER_ABB,
                Margin = new Extents(20, 20, 6, 6),
                WidthSpecification = LayoutParamPolicies.MatchParent,
                FontSizeScale=1.1f,
                FontStyle = propertyMap
            };

            scrollableBase.Add(ownerTextLabel);

            foreach (var field in new Interop.CertSvc.CertificateField[] { Interop.CertSvc.CertificateField.CERTSVC_SUBJECT_COMMON_NAME, Interop.CertSvc.CertificateField.CERTSVC_SUBJECT_ORGANIZATION_NAME })
            {
                TextLabel titleLabel = new TextLabel
                {
                    Text = "    " + cert.GetFieldTitle(field),
                    FontSizeScale = 1.2f,
                    BackgroundColor = Color.White,
                    Margin = new Extents(20, 20, 1, 0),
                    WidthSpecification = LayoutParamPolicies.MatchParent
                };

                TextLabel dataLabel = new TextLabel
                {
                    Text = "    " + cert.GetField(field),
                    BackgroundColor = Color.White,
                    Margin = new Extents(20, 20, 1, 0),
                    WidthSpecification = LayoutParamPolicies.MatchParent,
                    FontStyle = propertyMap
                };
                scrollableBase.Add(titleLabel);
                scrollableBase.Add(dataLabel);
            }


            TextLabel issuerTextLabel = new TextLabel
            {
                Text = "    " + SettingCertificates.res.locale.Resources.IDS_ST_BODY_ISSUER,
                Margin = new Extents(20, 20, 6, 6),
                WidthSpecification = LayoutParamPolicies.MatchParent,
                FontSizeScale = 1.1f,
                FontStyle = propertyMap
            };

            scrollableBase.Add(issuerTextLabel);

            // Same pattern as the owner loop, but for the issuer's common and organisation names.
            foreach (var field in new Interop.CertSvc.CertificateField[] { Interop.CertSvc.CertificateField.CERTSVC_ISSUER_COMMON_NAME, Interop.CertSvc.CertificateField.CERTSVC_ISSUER_ORGANIZATION_NAME })
            {
                TextLabel titleLabel = new TextLabel
                {
                    Text = "    " + cert.GetFieldTitle(field),
                    FontSizeScale = 1.2f,
                    BackgroundColor = Color.White,
                    Margin = new Extents(20, 20, 1, 0),
                    WidthSpecification = LayoutParamPolicies.MatchParent
                };

                TextLabel dataLabel = new TextLabel
                {
                    Text = "    " + cert.GetField(field),
                    BackgroundColor = Color.White,
                    Margin = new Extents(20, 20, 1, 0),
                    WidthSpecification = LayoutParamPolicies.MatchParent,
                    FontStyle = propertyMap
                };
                scrollableBase.Add(titleLabel);
                scrollableBase.Add(dataLabel);
            }

            TextLabel certificateInfoTextLabel = new TextLabel
            {
                Text = "    " + SettingCertificates.res.locale.Resources.IDS_ST_BODY_CERTIFICATE_INFORMATION,
                Margin = new Extents(20, 20, 6, 6),
                WidthSpecification = LayoutParamPolicies.MatchParent,
                FontSizeScale = 1.1f,
                FontStyle = propertyMap
            };

            scrollableBase.Add(certificateInfoTextLabel);

            // A one-element array keeps the version row in the same loop shape as the other
            // groups.
            foreach (var field in new Interop.CertSvc.CertificateField[] { Interop.CertSvc.CertificateField.CERTSVC_VERSION })
            {
                TextLabel titleLabel = new TextLabel
                {
                    Text = "    " + cert.GetFieldTitle(field),
                    FontSizeScale = 1.2f,
                    BackgroundColor = Color.White,
                    Margin = new Extents(20, 20, 1, 0),
                    WidthSpecification = LayoutParamPolicies.MatchParent
                };

                TextLabel dataLabel = new TextLabel
                {
                    Text = "    " + cert.GetField(field),
                    BackgroundColor = Color.White,
                    Margin = new Extents(20, 20, 1, 0),
                    WidthSpecification = LayoutParamPolicies.MatchParent,
                    FontStyle = propertyMap
                };
                scrollableBase.Add(titleLabel);
                scrollableBase.Add(dataLabel);
            }
            TextLabel beforeTitleLabel = new TextLabel
            {
                Text = "    " + SettingCertificates.res.locale.Resources.IDS_ST_BODY_VALID_FROM_C,
                FontSizeScale = 1.2f,
                BackgroundColor = Color.White,
                Margin = new Extents(20, 20, 1, 0),
                WidthSpecification = LayoutParamPolicies.MatchParent
            };

            TextLabel beforeDataLabel = new TextLabel
            {
                Text = "    " + cert.before.ToString("U"),
                BackgroundColor = Color.White,
                Margin = new Extents(20, 20, 1, 0),
                WidthSpecification = LayoutParamPolicies.MatchParent,
                FontStyle = propertyMap
            };

            scrollableBase.Add(beforeTitleLabel);
            scrollableBase.Add(beforeDataLabel);

            TextLabel afterTitleLabel = new TextLabel
            {
                Text = "    " + SettingCertificates.res.locale.Resources.IDS_ST_BODY_VALID_TO_C,
                FontSizeScale = 1.2f,
                BackgroundColor = Color.White,
                Margin = new Extents(20, 20, 1, 0),
                WidthSpecification = LayoutParamPolicies.MatchParent
            };

            TextLabel afterDataLabel = new TextLabel
            {
                Text = "    " + cert.after.ToString("U"),
                BackgroundColor = Color.White,
                Margin = new Extents(20, 20, 1, 0),
                WidthSpecification = LayoutParamPolicies.MatchParent,
                FontStyle = propertyMap
            };

            scrollableBase.Add(afterTitleLabel);
            scrollableBase.Add(afterDataLabel); 
            
            // Serial number, signature algorithm and key usage are printed as the strings GetField
            // returns.
            foreach (var field in new Interop.CertSvc.CertificateField[] { Interop.CertSvc.CertificateField.CERTSVC_SERIAL_NUMBER,Interop.CertSvc.CertificateField.CERTSVC_SIGNATURE_ALGORITHM,Interop.CertSvc.CertificateField.CERTSVC_KEY_USAGE })
            {
                TextLabel titleLabel = new TextLabel
                {
                    Text = "    " + cert.GetFieldTitle(field),
                    FontSizeScale = 1.2f,
                    BackgroundColor = Color.White,
                    Margin = new Extents(20, 20, 1, 0),
                    WidthSpecification = LayoutParamPolicies.MatchParent
                };

                TextLabel dataLabel = new TextLabel
                {
                    Text = "    " + cert.GetField(field),
                    BackgroundColor = Color.White,
                    Margin = new Extents(20, 20, 1, 0),
                    WidthSpecification = LayoutParamPolicies.MatchParent,
                    FontStyle = propertyMap
                };
                scrollableBase.Add(titleLabel);
                scrollableBase.Add(dataLabel);
            }

            // Only a rootCa value of exactly 1 shows the localized "true"; 0 or any other number
            // shows "false".
            string rootCaText = SettingCertificates.res.locale.Resources.IDS_ST_BODY_FALSE;  
            if(cert.rootCa == 1)
            {
                rootCaText = SettingCertificates.res.locale.Resources.IDS_ST_BODY_TRUE;
            }

            TextLabel rootCaTitleLabel = new TextLabel
            {
                Text = "    " + SettingCertificates.res.locale.Resources.IDS_ST_BODY_CERTIFICATION_AUTHORITY_C,
                FontSizeScale = 1.2f,
                BackgroundColor = Color.White,
                Margin = new Extents(20, 20, 1, 0),
                WidthSpecification = LayoutParamPolicies.MatchParent
            };

            TextLabel rootCaDataLabel = new TextLabel
            {
                Text = "    " + rootCaText,
                BackgroundColor = Color.White,
                Margin = new Extents(20, 20, 1, 0),
                WidthSpecification = LayoutParamPolicies.MatchParent,
                FontStyle = propertyMap
            };

            scrollableBase.Add(rootCaTitleLabel);
            scrollableBase.Add(rootCaDataLabel);

            
            // The key is read with GetField twice, once for the title and once for the value,
            // instead of going through a loop.
            TextLabel keyTitleLabel = new TextLabel
            {
                Text = "    " + cert.GetFieldTitle(Interop.CertSvc.CertificateField.CERTSVC_KEY),
                FontSizeScale = 1.2f,
                BackgroundColor = Color.White,
                Margin = new Extents(20, 20, 1, 0),
                WidthSpecification = LayoutParamPolicies.MatchParent
            };

            // MultiLine lets the long key text wrap across lines. Each run of eight spaces becomes
            // two, so a line indented by 16 spaces ends up with 4. This label gets no extra
            // leading spaces, unlike the others.
            TextLabel keyDataLabel = new TextLabel
            {
                MultiLine = true,
                Text = cert.GetField(Interop.CertSvc.CertificateField.CERTSVC_KEY).Replace("        ", "  "),
                BackgroundColor = Color.White,
                Margin = new Extents(20, 20, 1, 0),
                WidthSpecification = LayoutParamPolicies.MatchParent,
                FontStyle = propertyMap,
                CornerRadius = new Vector4(0.0f, 0.0f, 10.0f, 10.0f)
            };

            scrollableBase.Add(keyTitleLabel);
            scrollableBase.Add(keyDataLabel);


            return CreateContentPage(SettingCertificates.res.locale.Resources.IDS_ST_BODY_CERTIFICATE_DETAILS, scrollableBase);
        }


        /// <summary>
        /// Opens a certificate service instance, copies two native lists into managed lists, and
        /// frees each native list right after copying. It returns true only if the instance and
        /// both queries succeed. Every exit taken after the instance is created frees the instance,
        /// and a failure to free a list is only logged and does not stop the method.
        /// </summary>
        private bool CreateCertList()
        {
            IntPtr cert_instance;
            int ret;

            log("create instance");
            // Nothing has been allocated yet if this fails, so the method returns without any
            // freeing.
            ret = Interop.CertSvc.InstanceNew(out cert_instance);
            if(ret != Interop.CertSvc.CERTSVC_SUCCESS)
            {
                log("unable to create cert instance, result: " + ret.ToString());
                return false;
            }
            log("Instance created");

            IntPtr certs_ptr;
            int NOCert;

            // Asks for the PKCS12 certificate list across all stores; NOCert receives the number
            // of entries that GetCertLists reads later.
            ret = Interop.CertSvc.GetPKCS12CertificateListFromStore(cert_instance,Interop.CertSvc.CertStoreType.ALL_STORE,0,out certs_ptr,out NOCert);
            if(ret != Interop.CertSvc.CERTSVC_SUCCESS)
            {
                log("unable to get root certificates, result: " + ret.ToString());
                // On failure the list free is still called on the output pointer, then the
                // instance is freed, and _rootCA and _userCert both stay null.
                ret = Interop.CertSvc.FreePKCS12CertificateListFromStore(cert_instance, out certs_ptr);
                if (ret != Interop.CertSvc.CERTSVC_SUCCESS)
                {
                    log("unable to free certlist, result: " + ret.ToString());
                }
                Interop.CertSvc.InstanceFree(cert_instance);
                return false;
            }
            log("All store length: " + NOCert.ToString());

            // GetCertLists takes the instance, pointer and count and returns the managed list. It
            // is called before the native list is freed below, which means the copy is made first.
            _rootCA = Interop.CertSvc.GetCertLists(cert_instance, certs_ptr, NOCert);

            // certs_ptr is passed as out here, so after this call it holds whatever value the free
            // writes back, and it is not used again.
            ret = Interop.CertSvc.FreePKCS12CertificateListFromStore(cert_instance, out certs_ptr);
            if (ret != Interop.CertSvc.CERTSVC_SUCCESS)
            {
                log("unalbe to free certlist, result: " + ret.ToString());
            }

            IntPtr user_certs_ptr;
            int NOUser;

            // On a failure the call's count and pointer are not used: _userCert stays unset, the
            // instance is freed and the method returns false.
            ret = Interop.CertSvc.GetPKCS12UserCertificateListFromStore(cert_instance, Interop.CertSvc.CertStoreType.ALL_STORE, out user_certs_ptr, out NOUser);
            if (ret != Interop.CertSvc.CERTSVC_SUCCESS)
            {
                log("unable to get user certificate list, result: " + ret.ToString());
                Interop.CertSvc.InstanceFree(cert_instance);
                return false;
            }
            log("User length: " + NOUser.ToString());

            // Uses the same copy-then-free order as the first list, and the same free call is used
            // for this user list.
            _userCert = Interop.CertSvc.GetCertLists(cert_instance, user_certs_ptr, NOUser);

            ret = Interop.CertSvc.FreePKCS12CertificateListFromStore(cert_instance, out user_certs_ptr);
            if (ret != Interop.CertSvc.CERTSVC_SUCCESS)
            {
                log("unalbe to free user certlist, result: " + ret.ToString());
            }

            // The instance is freed only after both lists have been copied and freed, because
            // every call above takes it as an argument.
            Interop.CertSvc.InstanceFree(cert_instance);
            return true;
        }

        /// <summary>
        /// Every page body comes from this method: it scrolls vertically with a visible scrollbar,
        /// and its LinearLayout stacks children top to bottom in the order they are added. That
        /// order is what the details page relies on to place each value under its title.
        /// </summary>
        private ScrollableBase CreateScrollableBase()
        {
            return new ScrollableBase
            {
                ScrollingDirection = ScrollableBase.Direction.Vertical,
                WidthSpecification = LayoutParamPolicies.MatchParent,
                HeightSpecification = LayoutParamPolicies.MatchParent,
                HideScrollbar = false,
                Layout = new LinearLayout()
                {
                    LinearOrientation = LinearLayout.Orientation.Vertical,
                }
            };
        }

        /// <summary>
        /// Wraps content in a page whose app bar shows the title. The grey page background is what
        /// shows in the gaps between the white rows' margins.
        /// </summary>
        private ContentPage CreateContentPage(string title, ScrollableBase content)
        {
            log("CreateContentPage with title: " + title);
            return new ContentPage
            {
                AppBar = new AppBar()
                {
                    Title = title
                },
                Content = content,
                BackgroundColor = new Color("#EFEFEF"),
                WidthSpecification = LayoutParamPolicies.MatchParent,
                HeightSpecification = LayoutParamPolicies.MatchParent,
            };
        }

        private void OnVerticalScrollOutOfBound(object sender, ScrollOutOfBoundEventArgs e) {
        }
    }
}
