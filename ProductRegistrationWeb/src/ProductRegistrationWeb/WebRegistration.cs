/*
 * Sends product registration and update-check requests as URL-encoded form POSTs, with TLS 1.2
 * forced, and turns the JSON replies into RegisterResponse and UpdateResponse objects. Both
 * methods build name=value pairs from a RegistrationEntity and join them with '&'. They write the
 * UTF-8 bytes as the request body, read the whole reply as a string and deserialize it.
 * RegisterProduct passes every exception on to the caller. CheckforUpdates stores a WebException
 * in the public exception field and returns null on any failure.
 */
using System;
using System.Net;
using System.IO;
using System.Text;
using Newtonsoft.Json;
using Log4NetLibrary;
using Entity;
using OdiaLipiKeyboard;

namespace ProductRegistrationWeb
{
    public class WebRegistration
    {
        //these variables are  used to call in webpage if exception occurs
       
        public WebException exception;
        /// <summary>
        /// Writes to a file log tagged with this type; only lengths, progress and exception
        /// messages are logged, never field values.
        /// </summary>
        private ILogService logService;

        public WebRegistration()
        {

            logService = new FileLogService(typeof(WebRegistration));
        }




        //used for registering product on odia lipi
        public OdiaLipiKeyboard.RegisterResponse RegisterProduct(RegistrationEntity objEntity)
        {
            // Reaches the return only after success, since both catch blocks rethrow.
            OdiaLipiKeyboard.RegisterResponse response = null;
            try
            {

                // Each entry is one name=value pair, sent in this order.
                System.Collections.Generic.List<string> parameters = new System.Collections.Generic.List<string>();

                // Each value is URL-encoded, so an '&', '=', '+' or space inside it stays in its field.
                parameters.Add("fullname=" + WebUtility.UrlEncode(objEntity.UserName));
                parameters.Add("email=" + WebUtility.UrlEncode(objEntity.Email));
                parameters.Add("tool_name=" + WebUtility.UrlEncode(objEntity.ToolName));
                parameters.Add("mobile_no=" + WebUtility.UrlEncode(objEntity.MobileNumber));
                parameters.Add("ref_id=" + WebUtility.UrlEncode(objEntity.ReferenceID));
                parameters.Add("serial_id=" + WebUtility.UrlEncode(objEntity.SerialID));
                parameters.Add("computer_id=" + WebUtility.UrlEncode(objEntity.MACID));
                parameters.Add("computer_os=" + WebUtility.UrlEncode(objEntity.Computer_OS));
                parameters.Add("type=" + WebUtility.UrlEncode(objEntity.Type));
                parameters.Add("user_type=" + WebUtility.UrlEncode(objEntity.UserType));
                parameters.Add("version_no=" + WebUtility.UrlEncode(objEntity.Version));
                // These ServicePointManager settings are process-wide, so they also govern later
                // requests made anywhere in this process; assigning Tls12 replaces the allowed
                // protocol set rather than adding to it.
                System.Net.ServicePointManager.Expect100Continue = true;
                System.Net.ServicePointManager.SecurityProtocol = System.Net.SecurityProtocolType.Tls12;

                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(Entity.CommonEntity.RegistrationURL);

                request.Method = "POST";
                request.ContentType = "application/x-www-form-urlencoded";
                // Pairs become one body, e.g. "fullname=A&email=b%40c.d&...".
                string postData = string.Join("&", parameters);

                // UrlEncode output is ASCII, so this character count equals the byte count sent as
                // ContentLength.
                logService.Info("postData length :" + postData.Length);

                byte[] byteArray = Encoding.UTF8.GetBytes(postData);
                // ContentLength must be set before GetRequestStream opens the body.
                request.ContentLength = byteArray.Length;
                Stream dataStream = request.GetRequestStream();
                dataStream.Write(byteArray, 0, byteArray.Length);
                dataStream.Close();

                // Blocks until the server answers and throws WebException on a non-success HTTP
                // status or network failure.
                var webResponse = request.GetResponse();


                Stream dataResponse = webResponse.GetResponseStream();
                logService.Info("after getting response in stream");
                StreamReader reader = new StreamReader(dataResponse);
                string result = reader.ReadToEnd();
                Console.Write(result);
                dataResponse.Dispose();
                reader.Dispose();
                webResponse.Close();

                // Json.NET matches keys to properties ignoring case, so {"flag":true,"msg":"ok"}
                // fills Flag and msg.
                response = JsonConvert.DeserializeObject<OdiaLipiKeyboard.RegisterResponse>(result);

            }
            catch (WebException ex)
            {
                // Only the message is logged; the same exception then propagates.
                logService.Info("WebRegistration error :" + ex.Message);
                throw (ex);
            }
            catch (Exception ex)
            {
                // Other failures, such as a JSON parse error or a null objEntity, propagate
                // without logging.
                throw (ex);
            }
            return response;
        }

        public UpdateResponse CheckforUpdates(RegistrationEntity objEntity)
        {
            UpdateResponse response = null;
            try
            {

                System.Collections.Generic.List<string> parameters = new System.Collections.Generic.List<string>();

                // Only tool name and version are sent, e.g. "tool_name=A&version=1.0", 23 bytes.
                parameters.Add("tool_name=" + WebUtility.UrlEncode(objEntity.ToolName));
                parameters.Add("version=" + WebUtility.UrlEncode(objEntity.Version));

                System.Net.ServicePointManager.Expect100Continue = true;
                System.Net.ServicePointManager.SecurityProtocol = System.Net.SecurityProtocolType.Tls12;

                // Uses a separate endpoint from registration, read from CommonEntity on each call.
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(Entity.CommonEntity.UpdateInstallationURL);

                request.Method = "POST";
                request.ContentType = "application/x-www-form-urlencoded";
                string postData = string.Join("&", parameters);

                byte[] byteArray = Encoding.UTF8.GetBytes(postData);
                request.ContentLength = byteArray.Length;
                Stream dataStream = request.GetRequestStream();
                dataStream.Write(byteArray, 0, byteArray.Length);
                dataStream.Close();

                var webResponse = request.GetResponse();


                Stream dataResponse = webResponse.GetResponseStream();
                StreamReader reader = new StreamReader(dataResponse);
                string result = reader.ReadToEnd();
                dataResponse.Dispose();
                reader.Dispose();
                webResponse.Close();

                response = JsonConvert.DeserializeObject<UpdateResponse>(result);

            }
            catch (WebException ex)
            {
                // Keeps the failure for the caller to read after a null result; nothing in this
                // class clears it.
                exception = ex;
            }
            catch (Exception)
            {

            }
            // Null means the request or parsing failed, or the reply was JSON null.
            return response;
        }
    }

}
