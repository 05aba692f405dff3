/*
 * Holds the user's board order as JSON text with its modify time; board_sort_result_list converts
 * between that text and a list of ids on each access.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace LorroRix.Model
{
    /// <summary>
    /// The user's order of the boards, kept as JSON text like ModelBoard's list_sort_result.
    /// </summary>
    public class ModelBoardSort
    {
        public DateTime modify_time { get; set; }

        public string board_sort_result { get; set; }

        /// <summary>
        /// Left out of JSON so only board_sort_result is written.
        /// </summary>
        [JsonIgnore]
        public List<string> board_sort_result_list
        {
            // Parses anew on each read, so changing the returned list changes nothing until the
            // list is assigned back.
            get
            {
                if (string.IsNullOrWhiteSpace(board_sort_result)) return null;
                try
                {
                    return JsonConvert.DeserializeObject<List<string>>(board_sort_result);
                }
                catch (Exception)
                {
                    // Blank or malformed text reads as null rather than throwing.
                    return null;
                }
            }
            set { board_sort_result = JsonConvert.SerializeObject(value); }
        }
    }
}
