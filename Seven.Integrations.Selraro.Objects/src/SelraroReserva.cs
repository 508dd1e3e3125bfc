/*
 * Models one reservation as a tree of classes whose snake_case property names mirror JSON keys.
 * The tree runs SelraroReserva, then reservation, then rooms, then room_detail, which splits into
 * party and into detail with its line_items and prices. A serializer that maps keys by name fills
 * this tree only where the names match exactly. All dates stay strings, so nothing here parses or
 * checks them.
 */
using System.Collections.Generic;

namespace Seven.Integrations.Selraro.Objects
{
    public class Customer
    {
        public string first_name { get; set; }
        public string last_name { get; set; }
        public string phone_number { get; set; }
        public string email { get; set; }
        public string country { get; set; }
    }
    public class Party
    {
        public int adults { get; set; }
        /// <summary>
        /// Typed as object, so the shape of each child entry is not fixed here.
        /// </summary>
        public List<object> children { get; set; }
    }

    public class Price
    {
        /// <summary>
        /// A double, so money amounts can carry binary rounding error.
        /// </summary>
        public double amount { get; set; }
        public string type { get; set; }
    }

    public class LineItem
    {
        public Price price { get; set; }
    }

    public class Detail
    {
        public List<LineItem> line_items { get; set; }
    }

    public class RoomDetail
    {
        public string room_code { get; set; }
        public string room_name { get; set; }
        public Party party { get; set; }
        public Detail detail { get; set; }
    }

    public class Room
    {
        public RoomDetail room_detail { get; set; }
    }

    public class FinalPriceAtBooking
    {
        public double amount { get; set; }
        public string currency { get; set; }
    }

    public class Reservation
    {
        public string reservation_id { get; set; }
        public string status { get; set; }
        /// <summary>
        /// These dates are kept as strings and are never parsed or checked here.
        /// </summary>
        public string creation_date { get; set; }
        public string checkin_date { get; set; }
        public string checkout_date { get; set; }
        public Customer customer { get; set; }
        public string currency { get; set; }
        /// <summary>
        /// Starts as null, so code reading it must handle an absent rooms key.
        /// </summary>
        public List<Room> rooms { get; set; }
        public string comments { get; set; }
        /// <summary>
        /// Kept apart from the per-line prices; nothing here checks that those add up to this
        /// total.
        /// </summary>
        public FinalPriceAtBooking final_price_at_booking { get; set; }
    }

    public class SelraroReserva
    {
        public Reservation reservation { get; set; }
    }
}
