// Stand-in for the upload web service (UploadFMVWS/Service1.asmx), a server of the maker that can't be
// had here. It answers SOAP 1.1 (document/literal wrapped) on 127.0.0.1 at the port given as its
// argument, with the seven operations that the client proxy calls. Its data is UploadFMVWSData.xml
// beside it, loaded at start and changed in memory only.
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Net;
using System.Xml;
using System.Xml.Linq;

namespace UploadFMVWS
{
    class Service1
    {
        private static readonly XNamespace SOAP = "http://schemas.xmlsoap.org/soap/envelope/";
        private static readonly XNamespace TEMPURI = "http://tempuri.org/";
        private static readonly string[] INT_COLUMNS = { "verifyCode", "user_id", "mediaset_id", "meta_title_id", "aircheck_id", "classid", "duration", "station_id" };
        private static readonly string[] RIGHTS = { "EnableProgrammingTitleCreation", "EnableSpotTitleCreation", "EnableCleanupTitles", "EnableVerifyMusic",
                                                    "EnableVerifySpots", "EnableVerifyJunk", "EnableVerifyVerifier", "EnableAltFingerprinting",
                                                    "EnableImportEdit", "AllowFAA", "EnableCATTitling", "EnableCATVerification", "EnableCATManagerReview" };
        private static readonly string[] AIRPLAY_COLUMNS = { "aircheck_id", "classid", "accountName", "parentName", "className", "start_time", "end_time",
                                                             "duration", "station_id", "station", "market", "external_field_recorder_address" };
        // verifyCode values, as the client's eLoginResults numbers them.
        private const int LOGIN_GOOD = 0;
        private const int LOGIN_INVALID = 1;

        private XElement _data;
        private XElement _call;

        static void Main(string[] args)
        {
            Service1 service = new Service1();
            service._data = XElement.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "UploadFMVWSData.xml"));

            HttpListener listener = new HttpListener();
            listener.Prefixes.Add(String.Format("http://127.0.0.1:{0}/UploadFMVWS/", args[0]));
            listener.Start();
            Console.WriteLine("UploadFMVWS stand-in listening on port {0}", args[0]);
            while (true)
            {
                service.Answer(listener.GetContext());
            }
        }

        /// <summary>
        /// Answer - run one SOAP call and write its response, or a SOAP fault when it fails.
        /// </summary>
        private void Answer(HttpListenerContext context)
        {
            string operation = "";
            DataSet dsResult = null;
            string fault = null;
            try
            {
                _call = XDocument.Load(context.Request.InputStream).Root.Element(SOAP + "Body").Elements().First();
                operation = _call.Name.LocalName;
                dsResult = Call(operation);
            }
            catch (Exception ex)
            {
                fault = ex.Message;
            }

            context.Response.StatusCode = (fault == null) ? 200 : 500;
            context.Response.ContentType = "text/xml; charset=utf-8";
            using (XmlWriter writer = XmlWriter.Create(context.Response.OutputStream))
            {
                writer.WriteStartElement("soap", "Envelope", SOAP.NamespaceName);
                writer.WriteStartElement("Body", SOAP.NamespaceName);
                if (fault != null)
                {
                    writer.WriteStartElement("Fault", SOAP.NamespaceName);
                    writer.WriteElementString("faultcode", "soap:Server");
                    writer.WriteElementString("faultstring", fault);
                }
                else
                {
                    writer.WriteStartElement(operation + "Response", TEMPURI.NamespaceName);
                    if (dsResult != null)
                    {
                        writer.WriteStartElement(operation + "Result");
                        dsResult.WriteXmlSchema(writer);
                        dsResult.WriteXml(writer, XmlWriteMode.DiffGram);
                        writer.WriteEndElement();
                    }
                }
                writer.WriteEndDocument();
            }
            context.Response.Close();
        }

        private string Arg(string name)
        {
            return (_call.Elements().First(p => p.Name.LocalName == name).Value);
        }

        private DataSet Call(string operation)
        {
            XElement user = _data.Elements("user").FirstOrDefault(u => ((string)u.Attribute("name") == Arg("username")) &&
                                                                      ((string)u.Attribute("password") == Arg("password")));
            if (operation == "VerifyUserAndGetUsersRights")
                return (UserInfo(user));
            if (user == null)
                throw new Exception("Invalid username or password.");

            switch (operation)
            {
                case "GET_Mediasets_for_Medium":
                    return (Table(_data.Elements("mediaset").Where(ms => (string)ms.Attribute("medium_id") == Arg("medium_id")), "mediaset_id", "name"));
                case "GetMetaTitleIDsToProcess3":
                    return (Table(_data.Elements("mediaset").Where(ms => (string)ms.Attribute("mediaset_id") == Arg("mediasetID"))
                                       .Elements("title").Where(t => !Is(t, "uploaded") && !(bool.Parse(Arg("excludeSkipped")) && Is(t, "skipped"))),
                                  "meta_title_id"));
                case "LockMetaTitleID2":
                    XElement title = Title();
                    string lockedBy = (string)title.Attribute("locked_by");
                    bool lockable = !Is(title, "uploaded") && ((lockedBy == null) || (lockedBy == Arg("user_id"))) &&
                                    !(bool.Parse(Arg("excludeSkipped")) && Is(title, "skipped"));
                    if (lockable)
                        title.SetAttributeValue("locked_by", Arg("user_id"));
                    return (Table(title.Elements("airplay").Take(lockable ? 1 : 0), AIRPLAY_COLUMNS));
                case "UnlockMetaTitleID2":
                    title = Title();
                    if ((string)title.Attribute("locked_by") == Arg("user_id"))
                        title.SetAttributeValue("locked_by", null);
                    if (bool.Parse(Arg("skipped")))
                        title.SetAttributeValue("skipped", "true");
                    return (null);
                case "SetMetaTitleIDUploaded":
                    title = Title();
                    title.SetAttributeValue("uploaded", "true");
                    title.SetAttributeValue("locked_by", null);
                    return (null);
                case "CAD_GetACIDsForMetaTitleID":
                    return (Table(Title().Elements("airplay"), AIRPLAY_COLUMNS));
            }
            throw new Exception("Unknown operation " + operation);
        }

        private XElement Title()
        {
            return (_data.Descendants("title").First(t => (string)t.Attribute("meta_title_id") == Arg("meta_title_id")));
        }

        private static bool Is(XElement title, string flag)
        {
            return ((string)title.Attribute(flag) == "true");
        }

        /// <summary>
        /// UserInfo - the login row: verifyCode, and for a good login the user's id and rights.
        /// </summary>
        private static DataSet UserInfo(XElement user)
        {
            DataTable dt = NewTable(new[] { "verifyCode", "user_id" });
            foreach (string right in RIGHTS)
                dt.Columns.Add(right, typeof(bool));

            DataRow dr = dt.Rows.Add();
            dr["verifyCode"] = (user == null) ? LOGIN_INVALID : LOGIN_GOOD;
            if (user != null)
            {
                dr["user_id"] = (int)user.Attribute("user_id");
                string[] userRights = ((string)user.Attribute("rights")).Split(' ');
                foreach (string right in RIGHTS)
                    dr[right] = userRights.Contains(right);
            }
            return (dt.DataSet);
        }

        /// <summary>
        /// Table - one row an element; a column's value is the attribute of that name on the element or
        /// the nearest of its parents.
        /// </summary>
        private static DataSet Table(System.Collections.Generic.IEnumerable<XElement> elements, params string[] columns)
        {
            DataTable dt = NewTable(columns);
            foreach (XElement e in elements)
            {
                DataRow dr = dt.Rows.Add();
                foreach (string column in columns)
                    dr[column] = (string)e.AncestorsAndSelf().Select(a => a.Attribute(column)).First(a => a != null);
            }
            return (dt.DataSet);
        }

        private static DataTable NewTable(string[] columns)
        {
            DataSet ds = new DataSet();
            DataTable dt = ds.Tables.Add("Table");
            foreach (string column in columns)
                dt.Columns.Add(column, INT_COLUMNS.Contains(column) ? typeof(int) : typeof(string));
            return (dt);
        }
    }
}
