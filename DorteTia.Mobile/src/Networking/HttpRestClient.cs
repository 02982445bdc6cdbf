/*
 * Posts an object as JSON to a REST endpoint and turns the JSON reply into the requested result
 * type, using a new HttpClient for each call.
 */
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace DorteTia.Mobile.Networking
{
    public class HttpRestClient
    {
        public bool IsConnected { get { return true; } }

        public async Task<TResult> PostHttpAsync<TData, TResult>(string baseAddress, string requestUri, TData data = null) where TData : class, new()
        {
            if (IsConnected)
            {
                using (HttpClient client = new HttpClient())
                {
                    // requestUri is resolved against this base address; an invalid baseAddress
                    // throws here, outside the try block, so it reaches the caller.
                    client.BaseAddress = new Uri(baseAddress);
                    client.DefaultRequestHeaders.Accept.Clear();
                    client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                    
                    // A null data argument serializes to the JSON literal null, so a body is still
                    // sent.
                    HttpContent content = new StringContent(JsonConvert.SerializeObject(data), Encoding.UTF8, "application/json");

                    try
                    {
                        //post the request
                        HttpResponseMessage response = await client.PostAsync(requestUri, content);
                        // A non-success status throws here and is caught below, so HTTP errors,
                        // network failures and unparsable replies all give the caller
                        // default(TResult).
                        response.EnsureSuccessStatusCode();
                                        
                        //return the result
                        return JsonConvert.DeserializeObject<TResult>(await response.Content.ReadAsStringAsync());
                    }
                    catch (Exception ex)
                    {
                        return default(TResult);
                    }
                }
            }
            else
            {
                throw new NotConnectedException();
            }


        }
    }
}
