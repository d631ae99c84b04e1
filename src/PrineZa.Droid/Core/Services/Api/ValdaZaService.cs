/*
 * Wraps the REST endpoints under "api/ValdaZa/" for a profile record, a personal budget figure,
 * additional move budgets, milestones and tasks, converting between model objects and JSON with
 * Newtonsoft.Json. Every public method follows the same sequence: build the URL, start an
 * analytics record and keep its id, await the inherited ApiClient, then either wrap the returned
 * error or return the deserialized body (or true for calls with no payload), and close the record
 * in a finally block. The class holds only constant route templates and relies on the base class
 * for ApiClient and the tracking helpers. GetTasksAndMileStones also reads the last customer
 * profile from the SimpleIoc container to add two client-side milestones before sorting.
 */
using PrineZa.Droid;
using PrineZa.Core.Models;
using Newtonsoft.Json;
using SymeFen.Core;
using System;
using System.Threading.Tasks;
using GalaSoft.MvvmLight.Ioc;
using System.Linq;

namespace PrineZa.Core.Services.Api
{
    public class ValdaZaService : TelvoliaApiServiceBase
    {
        /// <summary>
        /// Every route is placed into {0}; for example URL_PERSONAL_BUDGET becomes
        /// "api/ValdaZa/PersonalBudget".
        /// </summary>
        const string BASE_URL_FORMAT = "api/ValdaZa/{0}";

        const string URL_TASK_MILESTONES = "MyTasksAndMilestones";
        const string URL_PERSONAL_BUDGET = "PersonalBudget";
        const string URL_ADD_ADDITIONAL_MOVE_BUDGET = "AdditionalMoveBudgets";
        /// <summary>
        /// Filled in two steps, first with the entity id and then with BASE_URL_FORMAT, so id 42
        /// gives "api/ValdaZa/AdditionalMoveBudgets/42"; the same path serves both PUT and DELETE.
        /// </summary>
        const string URL_UPDATE_ADDITIONAL_MOVE_BUDGET = "AdditionalMoveBudgets/{0}";

        const string URL_UPDATE_MILESTONE = "Milestones/{0}";
        const string URL_ADD_MILESTONE = "Milestones";

        const string URL_UPDATE_TASKS = "MyTasks/{0}";
        const string URL_ADD_TASKS = "MyTasks";

        public async Task<EntityResultArgs<ValdaZa>> GetValdaZa()
        {
            // Formatting with an empty segment produces "api/ValdaZa/" with a trailing slash,
            // which is the root of this API.
            string url = string.Format(BASE_URL_FORMAT, "");
            // The returned id pairs this start record with the TrackAnalyticsApiEnd call in the
            // finally block.
            var id = TrackAnalyticsApiStart(url, "GET");
            var result = await ApiClient.Get(url);
            // The try covers only the handling of the response, so the finally block runs for both
            // return paths and for any exception thrown while deserializing.
            try
            {
                if (result.Error != null)
                {
                    TrackAnalyticsException(result.Error, url, "GET");
                    return new EntityResultArgs<ValdaZa>(result.Error);
                }                

				// The body is deserialized only after the error check, so a failed call never
				// reaches the JSON parser.
				var deserializedResult = JsonConvert.DeserializeObject<ValdaZa>(result.Result);
				return new EntityResultArgs<ValdaZa>(deserializedResult);
            }
            finally
            {
                // The raw response text is passed to tracking whether the call succeeded or
                // failed.
                TrackAnalyticsApiEnd(id, url, "GET", result.Result);
            }
        }

        public async Task<EntityResultArgs<bool>> UpdatePersonalBudget(decimal personalBudget)
        {
            string url = string.Format(BASE_URL_FORMAT, URL_PERSONAL_BUDGET);
            var id = TrackAnalyticsApiStart(url, "PUT");
            // InvariantCulture keeps the decimal point as '.', so 1234.5 is sent as "1234.5" even
            // on a device whose locale writes "1234,5"; the body is that bare number, not a JSON
            // object.
            var body = personalBudget.ToString(System.Globalization.CultureInfo.InvariantCulture);
            var result = await ApiClient.Put(url, body);
            try
            {
                if (result.Error != null)
                {
                    TrackAnalyticsException(result.Error, url, "PUT");
                    return new EntityResultArgs<bool>(result.Error);
                }
                // Success here means only that no error was reported; the response body is used
                // just for tracking.
                return new EntityResultArgs<bool>(true);
            }
            finally
            {
                TrackAnalyticsApiEnd(id, url, "PUT", result.Result);
            }
        }

        public async Task<EntityResultArgs<AdditionalMoveBudget>> AddAdditionalMoveBudget(AdditionalMoveBudget item)
        {
            string url = string.Format(BASE_URL_FORMAT, URL_ADD_ADDITIONAL_MOVE_BUDGET);
            var id = TrackAnalyticsApiStart(url, "POST");
            // The whole item is serialized as the request body, including whatever id it currently
            // carries.
            var body = JsonConvert.SerializeObject(item);
            var result = await ApiClient.Post(url, body);
            try
            {
                if (result.Error != null)
                {
                    TrackAnalyticsException(result.Error, url, "POST");
                    return new EntityResultArgs<AdditionalMoveBudget>(result.Error);
                }

                // The server's copy is returned rather than the input item, so any fields the
                // server fills in come from the response.
                var deserializedResult = JsonConvert.DeserializeObject<AdditionalMoveBudget>(result.Result);
                return new EntityResultArgs<AdditionalMoveBudget>(deserializedResult);
            }
            finally
            {
                TrackAnalyticsApiEnd(id, url, "POST", result.Result);
            }
        }

        public async Task<EntityResultArgs<AdditionalMoveBudget>> UpdateAdditionalMoveBudget(AdditionalMoveBudget item)
        {
            // The id in the path comes from item.AdditionalMoveBudgetId, while the body carries
            // the full serialized item.
            var urlBase = string.Format(URL_UPDATE_ADDITIONAL_MOVE_BUDGET, item.AdditionalMoveBudgetId);
            string url = string.Format(BASE_URL_FORMAT, urlBase);
            var id = TrackAnalyticsApiStart(url, "PUT");
            var body = JsonConvert.SerializeObject(item);
            var result = await ApiClient.Put(url, body);
            try
            {
                if (result.Error != null)
                {
                    TrackAnalyticsException(result.Error, url, "PUT");
                    return new EntityResultArgs<AdditionalMoveBudget>(result.Error);
                }
                var deserializedResult = JsonConvert.DeserializeObject<AdditionalMoveBudget>(result.Result);
                return new EntityResultArgs<AdditionalMoveBudget>(deserializedResult);
            }
            finally
            {
                TrackAnalyticsApiEnd(id, url, "PUT", result.Result);
            }
        }

        public async Task<EntityResultArgs<bool>> DeleteAdditionalMoveBudget(AdditionalMoveBudget item)
        {
            // Delete reuses the update template, so it addresses the same resource path as
            // UpdateAdditionalMoveBudget.
            var urlBase = string.Format(URL_UPDATE_ADDITIONAL_MOVE_BUDGET, item.AdditionalMoveBudgetId);
            string url = string.Format(BASE_URL_FORMAT, urlBase);
            var id = TrackAnalyticsApiStart(url, "DELETE");
            // No body is needed for a delete, so an empty string is sent.
            var result = await ApiClient.Delete(url, "");
            try
            {
                if (result.Error != null)
                {
                    TrackAnalyticsException(result.Error, url, "DELETE");
                    return new EntityResultArgs<bool>(result.Error);
                }
                return new EntityResultArgs<bool>(true);
            }
            finally
            {
                TrackAnalyticsApiEnd(id, url, "DELETE", result.Result);
            }
        }

        public async Task<EntityResultArgs<UserTasks>> GetTasksAndMileStones()
        {
            string url = string.Format(BASE_URL_FORMAT, URL_TASK_MILESTONES);
            var id = TrackAnalyticsApiStart(url, "GET");
            var result = await ApiClient.Get(url);
            try
            {
                if (result.Error != null)
                {
                    TrackAnalyticsException(result.Error, url, "GET");                    
                    return new EntityResultArgs<UserTasks>(result.Error);
                }

                // The server payload provides the Milestones and Tasks lists that are extended and
                // reordered below.
                var deserializedResults = JsonConvert.DeserializeObject<UserTasks>(result.Result);

                // add moving and today milestone
                var profile = SimpleIoc.Default.GetInstance<CustomerProfileService>().LastCustomerProfile;
                // The two synthetic milestones are added only once a customer profile has been
                // loaded; MoveId -1 and the Milestone constants mark them as client-side entries
                // rather than server records.
                if(profile != null) {
                    // The moving milestone takes its date from the profile's current move, cast to
                    // DateTimeOffset.
                    deserializedResults.Milestones.Insert(0, new Milestone() { MilestoneId = Milestone.MOVING_MILESTONE_ID, MoveId = -1, Date = (DateTimeOffset)profile.CurrentMove.MoveDateValue, Name = "Moving" });
                    // DateTime.Now.Date is local midnight, and converting it to DateTimeOffset
                    // applies the device's local offset; inserting at index 0 puts it ahead of
                    // Moving before the sort.
                    deserializedResults.Milestones.Insert(0, new Milestone() { MilestoneId = Milestone.TODAY_MILESTONE_ID, MoveId = -1, Date = (DateTimeOffset)DateTime.Now.Date, Name = "Today" });
                }

                // OrderBy is a stable sort, so entries with equal dates keep their inserted order:
                // if the move date is exactly today's midnight, Today still comes before Moving.
                // The sorted result replaces the list rather than sorting it in place.
                deserializedResults.Milestones = deserializedResults.Milestones.OrderBy(o => o.Date).ToList();
                // Tasks are put in due-date order independently of the milestones.
                deserializedResults.Tasks = deserializedResults.Tasks.OrderBy(o => o.DueDate).ToList();
                return new EntityResultArgs<UserTasks>(deserializedResults);
            }
            finally
            {
                TrackAnalyticsApiEnd(id, url, "GET", result.Result);
            }
        }

        /// <summary>
        /// Posts a new milestone and returns the server's deserialized version of it.
        /// </summary>
        public async Task<EntityResultArgs<Milestone>> AddMilestone(Milestone item)
        {
            string url = string.Format(BASE_URL_FORMAT, URL_ADD_MILESTONE);
            var id = TrackAnalyticsApiStart(url, "POST");
            var body = JsonConvert.SerializeObject(item);
            var result = await ApiClient.Post(url, body);
            try
            {
                if (result.Error != null)
                {
                    TrackAnalyticsException(result.Error, url, "POST");
                    return new EntityResultArgs<Milestone>(result.Error);
                }
                var deserializedResult = JsonConvert.DeserializeObject<Milestone>(result.Result);
                return new EntityResultArgs<Milestone>(deserializedResult);
            }
            finally
            {
                TrackAnalyticsApiEnd(id, url, "POST", result.Result);
            }
        }

        public async Task<EntityResultArgs<Milestone>> UpdateMilestone(Milestone item)
        {
            // The milestone id selects the resource path, for example id 7 gives
            // "api/ValdaZa/Milestones/7".
            var urlBase = string.Format(URL_UPDATE_MILESTONE, item.MilestoneId);
            string url = string.Format(BASE_URL_FORMAT, urlBase);
            var id = TrackAnalyticsApiStart(url, "PUT");
            var body = JsonConvert.SerializeObject(item);
            var result = await ApiClient.Put(url, body);
            try
            {
                if (result.Error != null)
                {
                    TrackAnalyticsException(result.Error, url, "PUT");
                    return new EntityResultArgs<Milestone>(result.Error);
                }
                var deserializedResult = JsonConvert.DeserializeObject<Milestone>(result.Result);
                return new EntityResultArgs<Milestone>(deserializedResult);
            }
            finally
            {
                TrackAnalyticsApiEnd(id, url, "PUT", result.Result);
            }
        }

        /// <summary>
        /// Uses the same Milestones/{id} path as UpdateMilestone, but sends DELETE with no body and
        /// returns true on success.
        /// </summary>
        public async Task<EntityResultArgs<bool>> DeleteMilestone(Milestone item)
        {
            var urlBase = string.Format(URL_UPDATE_MILESTONE, item.MilestoneId);
            string url = string.Format(BASE_URL_FORMAT, urlBase);
            var id = TrackAnalyticsApiStart(url, "DELETE");
            var result = await ApiClient.Delete(url, "");
            try
            {
                if (result.Error != null)
                {
                    TrackAnalyticsException(result.Error, url, "DELETE");
                    return new EntityResultArgs<bool>(result.Error);
                }
                return new EntityResultArgs<bool>(true);
            }
            finally
            {
                TrackAnalyticsApiEnd(id, url, "DELETE", result.Result);
            }
        }

        /// <summary>
        /// Posts the serialized task to "api/ValdaZa/MyTasks" and returns the task as the server
        /// sends it back.
        /// </summary>
        public async Task<EntityResultArgs<MyTask>> AddTask(MyTask item)
        {
            string url = string.Format(BASE_URL_FORMAT, URL_ADD_TASKS);
            var id = TrackAnalyticsApiStart(url, "POST");
            var body = JsonConvert.SerializeObject(item);
            var result = await ApiClient.Post(url, body);
            try
            {
                if (result.Error != null)
                {
                    TrackAnalyticsException(result.Error, url, "POST");
                    return new EntityResultArgs<MyTask>(result.Error);
                }
                var deserializedResult = JsonConvert.DeserializeObject<MyTask>(result.Result);
                return new EntityResultArgs<MyTask>(deserializedResult);
            }
            finally
            {
                TrackAnalyticsApiEnd(id, url, "POST", result.Result);
            }
        }

        public async Task<EntityResultArgs<bool>> DeleteTask(MyTask item)
        {
            // The task id fills the MyTasks/{0} template, the same path that UpdateTask uses.
            var urlBase = string.Format(URL_UPDATE_TASKS, item.MyTaskId);
            string url = string.Format(BASE_URL_FORMAT, urlBase);
            var id = TrackAnalyticsApiStart(url, "DELETE");
            var result = await ApiClient.Delete(url, "");
            try
            {
                if (result.Error != null)
                {
                    TrackAnalyticsException(result.Error, url, "DELETE");
                    return new EntityResultArgs<bool>(result.Error);
                }
                return new EntityResultArgs<bool>(true);
            }
            finally
            {
                TrackAnalyticsApiEnd(id, url, "DELETE", result.Result);
            }
        }

        public async Task<EntityResultArgs<MyTask>> UpdateTask(MyTask item)
        {
            // Sends the whole serialized task as a PUT to MyTasks/{id}, and on success returns the
            // server's deserialized copy.
            var urlBase = string.Format(URL_UPDATE_TASKS, item.MyTaskId);
            string url = string.Format(BASE_URL_FORMAT, urlBase);
            var id = TrackAnalyticsApiStart(url, "PUT");
            var body = JsonConvert.SerializeObject(item);
            var result = await ApiClient.Put(url, body);
            try
            {
                if (result.Error != null)
                {
                    TrackAnalyticsException(result.Error, url, "PUT");
                    return new EntityResultArgs<MyTask>(result.Error);
                }
                var deserializedResult = JsonConvert.DeserializeObject<MyTask>(result.Result);
                return new EntityResultArgs<MyTask>(deserializedResult);
            }
            finally
            {
                TrackAnalyticsApiEnd(id, url, "PUT", result.Result);
            }
        }

    }
}
