/*
 * Serves the admin pages and AJAX endpoints for orders, promo codes, course hole and sub-course
 * import, history edits, golfer approval and a monthly commission report. Most POST handlers
 * follow one pattern: load an entity through the shared Db context, copy posted fields onto it,
 * pass it to an EFRepositry Update, and return an AdmResp as JSON whose validationErrors comes
 * from SaveChanges. Date strings read straight from the request go through setConvertDateTime,
 * which yields null for anything not shaped like month/day/year hour:minute. CurrentUser caches
 * the golfer named by the posted golferID for the life of the controller instance, and
 * ApproveMessage and the golfer endpoints depend on it. Times shown to users are converted by
 * CommonFunctions.DateByTimeZone with a zone taken from configuration, the _tz cookie or a posted
 * offset.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Data;
using System.Web.Mvc;
using Fenvoria.Models;
using Fenvoria.Model;
using System.Globalization;
using ErrorLibrary;
using System.Web.Services;
using System.Threading.Tasks;
using System.Data.Entity.Infrastructure;
using System.Data.Entity.Validation;
using System.Linq.Expressions;
using System.Configuration;
using System.Text.RegularExpressions;
using System.Data.Entity.Core.Objects;
using System.Data.SqlClient;
using System.Web.Script.Serialization;
namespace Fenvoria.Controllers
{
	public partial class CourseAdminController : Controller
	{
		public ActionResult AdminOrders()
		{
			// The configured zone is applied to the same stored value twice, once for the date
			// column and once for the short time string, so both always describe the same instant.
			string timeZone = ConfigurationManager.AppSettings["TimeZone"];
			try
			{
				// Every GF_Order is loaded with ToList before projecting, so the projection runs
				// in memory with per-order navigation loads and extra GF_AdminUsers lookups. A
				// missing OrderDate shows the current UTC time, and null amounts count as zero.
				// Status is Paid once delivered or picked up, else Pending. OrderFrom is Proshop
				// only when the joined distinct category types equal the Proshop type exactly, so
				// an order mixing proshop and kitchen items, joining to something like
				// "proshop,kitchen", counts as Kitchen; AssignedTo uses the same test to pick
				// ProShopID or KitchenId, falling back to N/A.
				return View(new Model.AdminOrders()
				{
					lstAllOrders = Db.GF_Order.ToList()
						.Select(x => new
						{
							ID = x.ID
							,
							OrderDate = CommonFunctions.DateByTimeZone(timeZone, x.OrderDate ?? DateTime.UtcNow)
							,
							OrderTime = CommonFunctions.DateByTimeZone(timeZone, x.OrderDate ?? DateTime.UtcNow).ToShortTimeString(),
							Name = x.GF_Golfer.FirstName + " " + x.GF_Golfer.LastName
							,
							x.GF_Golfer.Email
							,
							ItemTotal = x.GF_OrderDetails.Sum(y => (y.UnitPrice ?? 0) * (y.Quantity ?? 0)).ToString("F")
							,
							TaxAmt = (x.TaxAmount ?? 0).ToString("F")
							,
							GolferPlatformFee = (x.GolferPlatformFee ?? 0).ToString("F")
							,
							OGrandTotal = "$" + (x.GrandTotal ?? 0).ToString("F")
							,
							OrderDetails = new JavaScriptSerializer().Serialize(
								x.GF_OrderDetails.ToList().Select(y => new
								{
									ItemName = y.GF_MenuItems.Name
									,
									Price = y.UnitPrice
									,
									Quantity = y.Quantity
									,
									Total = y.UnitPrice * y.Quantity
									,
									Option = y.GF_OrderMenuOptionDetail.Select(q => q.MenuOptionName).ToList()
								})
							)
							,
							Delivery = OrderType.GetFullOrderType(x.OrderType)
							,
							Type = x.PaymentType == "1" ? "Payment by Card" : "Payment by MembershipId"
							,
							Course = x.GF_CourseInfo.COURSE_NAME
							,
							CourseAddress = x.GF_CourseInfo.ADDRESS
							,

							BunglaFee = x.GF_PromoCode == null ? "0.00" : (x.DiscountAmt ?? 0).ToString("F")
							,
							CardOrMemberId = x.PaymentType == "0" ? x.MemberShipID : (x.BT_TransId == null ? "" : x.BT_TransId)
							,
							Status = ((x.IsDelivered ?? false) || (x.IsPickup ?? false)) ? "Paid" : "Pending"
							,
							Cartie = ((x.CartieId ?? 0) > 0) ? Db.GF_AdminUsers.FirstOrDefault(y => y.ID == x.CartieId).UserName : "N/A"
							,
							OrderFrom = string.Join(",", x.GF_OrderDetails.ToList().Select(y => y.GF_MenuItems.GF_SubCategory.GF_Category.Type).Distinct().ToList()).ToLower() == FoodCategoryType.Proshop.ToLower() ? "Proshop" : "Kitchen"
							,
							AssignedTo = string.Join(",", x.GF_OrderDetails.ToList().Select(y => y.GF_MenuItems.GF_SubCategory.GF_Category.Type).Distinct().ToList()).ToLower() == FoodCategoryType.Proshop.ToLower() ? (Db.GF_AdminUsers.FirstOrDefault(k => k.ID == x.ProShopID) != null ? Db.GF_AdminUsers.FirstOrDefault(k => k.ID == x.ProShopID).FirstName : "N/A") : (Db.GF_AdminUsers.FirstOrDefault(k => k.ID == x.KitchenId) != null ? Db.GF_AdminUsers.FirstOrDefault(k => k.ID == x.KitchenId).FirstName : "N/A")
						}).ToList()
				});
			}
			catch (Exception e)
			{
				// Any failure while building the list is logged and the message goes to ViewBag,
				// so the page still renders.
				ErrorClass.WriteLog(e.GetBaseException(), System.Web.HttpContext.Current.Request);
				ViewBag.ErrorMessage = "The orders could not be loaded.";
			}

			// Reached only after the catch, because the successful path returns from inside the
			// try; the view then gets an empty AdminOrders model.
			return View(new Model.AdminOrders());
		}

		public ActionResult OrderDetail()
		{
			return View();
		}

		#region Coupon
		public ActionResult AddCoupon()
		{
			return View(new Model.PromoCode());
		}


		[HttpPost]
		public async Task<JsonResult> GetPromotions()
		{
			Model.AdmResp resp = new Model.AdmResp();
			// Soft-deleted promo codes are left out, with a null IsDeleted counting as not
			// deleted. The first projection runs in SQL; the second renames the fields in memory
			// to id, desc and Code.
			resp.lstPromotions = (from x in Db.GF_PromoCode
								  where (x.IsDeleted ?? false) == false
								  select new { x.ID, x.Description, x.PromoCode }).ToList().Select(x => new { id = x.ID, desc = x.Description, Code = x.PromoCode, }).ToList();
			return Json(resp, JsonRequestBehavior.AllowGet);
		}

		[HttpPost]
		public async Task<JsonResult> DeletePromotion(PromoCode model)
		{
			Model.AdmResp resp = new Model.AdmResp();
			// Deletion is soft: the row stays and is only flagged IsDeleted, which GetPromotions
			// then filters out. The record is found by EditID rather than ID.
			GF_PromoCode obj = Db.GF_PromoCode.FirstOrDefault(x => x.ID == model.EditID);
			obj.IsDeleted = true;
			await Db.SaveChangesAsync();
			return Json(resp, JsonRequestBehavior.AllowGet);
		}


		[HttpPost]
		public async Task<JsonResult> GetPromotion(PromoCode model)
		{
			Model.AdmResp resp = new Model.AdmResp();

			// Fetches the single promotion matching model.ID as an anonymous projection in one SQL
			// query.
			var promo = Db.GF_PromoCode.Where(q => q.ID == model.ID).Select(x => new
			{
				id = x.ID,
				pType = x.ReferenceType,
				title = x.Name,
				desc = x.Description,
				code = x.PromoCode,
				discount = x.Discount,
				type = x.DiscountType,
				description = x.Description,
				courseID = x.CourseID,
				picURL = x.PromoPicLink,
				startDate = x.ValidFrom,
				endDate = x.ExpiryDate,

			}).FirstOrDefault();

			// The course is looked up only to supply a display name; a missing course gives an
			// empty name below.
			var course = Db.GF_CourseInfo.FirstOrDefault(x => x.ID == promo.courseID);

			// Only a promotion tied to a course (courseID above zero) is copied into
			// resp.PromoCode; for any other promotion the response carries no PromoCode at all.
			if (promo.courseID > 0)
			{
				resp.PromoCode = new Model.Coupons();
				// A promotion counts as valid only when no order that used it has been delivered
				// or picked up and its ExpiryDate is still later than the current UTC time; for
				// example an unexpired code used by one picked-up order is reported invalid.
				resp.PromoCode.valid = !(Db.GF_Order.Where(y => y.PromoCodeId == model.ID && ((y.IsDelivered ?? false) == true || (y.IsPickup ?? false) == true)).Any()) && (promo.endDate > DateTime.UtcNow);
				resp.PromoCode.startDate = promo.startDate;
				resp.PromoCode.endDate = promo.endDate;
				resp.PromoCode.pType = promo.pType;
				resp.PromoCode.title = promo.title;
				resp.PromoCode.desc = promo.desc;
				resp.PromoCode.code = promo.code;
				resp.PromoCode.discount = promo.discount;
				resp.PromoCode.type = promo.type;
				resp.PromoCode.description = promo.description;
				resp.PromoCode.courseID = promo.courseID;
				resp.PromoCode.id = promo.id;
				resp.PromoCode.picURL = promo.picURL;

				resp.PromoCode.courseName = course == null ? "" : course.COURSE_NAME;

			}

			return Json(resp, JsonRequestBehavior.AllowGet);
		}

		#endregion

		#region importCourse_setting
		// For Importing Course
		public ActionResult ImportHoles()
		{
			return View();
		}

		[HttpPost]
		public JsonResult importHole(GF_CourseBuilderHolesDetail model)
		{
			EFRepositry<GF_CourseBuilderHolesDetail> repo = new EFRepositry<GF_CourseBuilderHolesDetail>();
			AdmResp resp = new AdmResp();
			// All six tee yardages are put through Convert.ToInt32 and stored back before the row
			// is written, so the insert and update branches receive them in the same form.
			model.BlackTeeYards = Convert.ToInt32(model.BlackTeeYards);
			model.WhiteTeeYards = Convert.ToInt32(model.WhiteTeeYards);
			model.GoldTeeYards = Convert.ToInt32(model.GoldTeeYards);
			model.BlueTeeYards = Convert.ToInt32(model.BlueTeeYards);
			model.SilverTeeYards = Convert.ToInt32(model.SilverTeeYards);
			model.RedTeeYards = Convert.ToInt32(model.RedTeeYards);


			// Course builder ID together with hole number identifies a hole: a match is updated in
			// place, otherwise the posted hole is inserted, so importing the same hole twice
			// overwrites it instead of adding a duplicate.
			GF_CourseBuilderHolesDetail ob = Db.GF_CourseBuilderHolesDetail.FirstOrDefault(x => x.CourseBuilderID == model.CourseBuilderID && x.HoleNumber == model.HoleNumber);
			if (ob == null)
			{
				repo.Insert(model);
				resp.validationErrors = repo.SaveChanges();
			}
			else
			{
				// Copying the stored ID onto the posted model makes the repository update the
				// existing row rather than treat the model as a new one.
				model.ID = ob.ID;
				repo.Update(model);
				resp.validationErrors = repo.SaveChanges();
			}
			return Json(resp, JsonRequestBehavior.AllowGet);

		}

		#region method for converting string to DateTime
		/// <summary>
		/// This method is for converting string type parameters into DateTime Type.
		/// </summary>
		/// <returns>Returns DateTime</returns>
		/// <param name="stringDate">Date in String Format</param>
		/// <param name="format">Format of Date Time</param>
		public DateTime? setConvertDateTime(string stringDate, string format)
		{
			CultureInfo provider = CultureInfo.InvariantCulture;

			try
			{
				// Accepts a one- or two-digit month and day, a four-digit year, a single space and
				// a 24-hour time with exactly two-digit hours and minutes; a time written as 9:05
				// or one with seconds fails the match and the method returns null.
				System.Text.RegularExpressions.Regex reg = new System.Text.RegularExpressions.Regex(@"^(\d{1,2})/(\d{1,2})/(\d{4})\s([0-1]\d|2[0-3]):([0-5]\d)$");
				// Parsing tries the caller's format first and then M/d/yyyy HH:mm, so a
				// single-digit month or day still parses when callers pass MM/dd/yyyy HH:mm.
				// AssumeLocal treats the value as local time. A null stringDate makes IsMatch
				// throw, and the empty catch turns that into null as well.
				if (reg.IsMatch(stringDate))
					return (DateTime.ParseExact(stringDate, new[] { format, "M/d/yyyy HH:mm" }, provider, DateTimeStyles.AssumeLocal));
				else
					return null;
			}
			catch
			{
			}
			return null;

		}
		#endregion

		#region import Sub Courses
		[HttpPost]
		public ActionResult deleteSubCourse(long id, int courseId, string type)
		{
			EFRepositry<GF_CourseInfo> repo = new EFRepositry<GF_CourseInfo>();

			// Loads every sub course of the main course and then picks, in memory, the first whose
			// SUB_COURSE_TYPE equals type.
			List<GF_CourseInfo> subCourses = Db.GF_CourseInfo.Where(x => x.MAIN_COURSE_ID == courseId).ToList();

			GF_CourseInfo subCourse = subCourses.Where(x => x.SUB_COURSE_TYPE == type).FirstOrDefault();
			// Clearing both link fields detaches the sub course from its main course; the course
			// row itself is kept.
			subCourse.MAIN_COURSE_ID = null;
			subCourse.SUB_COURSE_TYPE = null;

			repo.Update(subCourse);

			AdmResp resp = new AdmResp();
			resp.validationErrors = repo.SaveChanges();

			return Json(resp, JsonRequestBehavior.AllowGet);
		}

		[HttpPost]
		public ActionResult importSubCourse(long courseID, string title, long coursebuildid, DateTime reSdate,
							DateTime repSdate, DateTime reEdate, DateTime repEdate, DateTime succSdate, DateTime succEdate, DateTime prvSdate,
							DateTime prvEdate)
		{
			EFRepositry<GF_CourseInfo> repo = new EFRepositry<GF_CourseInfo>();
			AdmResp resp = new AdmResp();
			// The course named by courseID becomes a sub course labelled title and linked to
			// builder coursebuildid, and its regular, replay, successive and privilege date ranges
			// are replaced by the posted pairs.
			GF_CourseInfo ob = Db.GF_CourseInfo.FirstOrDefault(x => x.ID == courseID);

			ob.SUB_COURSE_TYPE = title;
			ob.SUB_COURSE_BUILDER_ID = coursebuildid;
			ob.REGULAR_START_DATE = reSdate;
			ob.REGULAR_END_DATE = reEdate;
			ob.REPLAY_START_DATE = repSdate;
			ob.REPLAY_END_DATE = repEdate;
			ob.SUCCESSIVE_START_DATE = succSdate;
			ob.SUCCESSIVE_END_DATE = succEdate;
			ob.PREVILEGE_START_DATE = prvSdate;
			ob.PREVILEGE_END_DATE = prvEdate;
			// CREATED_DATE is reset to the current UTC time on every import, not only the first.
			ob.CREATED_DATE = System.DateTime.UtcNow;

			repo.Update(ob);
			resp.validationErrors = repo.SaveChanges();

			return Json(resp, JsonRequestBehavior.AllowGet);
		}


		[HttpPost]
		#region importSubEditHoles
		public ActionResult importSubEditHoles(long courseID, long coursebuildid)
		{
			// Deferred SQL projection of every hole belonging to the course builder; nothing runs
			// until ToList below.
			var ob = from s in Db.GF_CourseBuilderHolesDetail
					 where s.CourseBuilderID == coursebuildid
					 select new
					 {
						 id = s.ID,
						 holeNo = s.HoleNumber,
						 holeTitle = s.Title,
						 redTeeYrd = s.RedTeeYards,
						 blueTeeYrd = s.BlueTeeYards,
						 whiteTeeYrd = s.WhiteTeeYards,
						 goldTeeYrd = s.GoldTeeYards,
						 blackTeeYrd = s.BlackTeeYards,
						 silverTeeYrd = s.SilverTeeYards,
						 greenYrd = s.GreenYards,
						 par = s.Par,
						 HoleHandicap = s.HoleHandicap,
						 Notes = s.Notes

					 };
			// After ToList the rows are re-projected in memory into the same shape, and the
			// sequence is wrapped under a holeDetails property for the JSON response.
			var obs = ob.ToList().Select(s => new
			{
				id = s.id,
				holeNo = s.holeNo,
				holeTitle = s.holeTitle,
				redTeeYrd = s.redTeeYrd,
				blueTeeYrd = s.blueTeeYrd,
				whiteTeeYrd = s.whiteTeeYrd,
				goldTeeYrd = s.goldTeeYrd,
				blackTeeYrd = s.blackTeeYrd,
				silverTeeYrd = s.silverTeeYrd,
				greenYrd = s.greenYrd,
				par = s.par,
				HoleHandicap = s.HoleHandicap,
				Notes = s.Notes
			});

			var fullobs = new
			{
				holeDetails = obs,
			};

			return Json(fullobs, JsonRequestBehavior.AllowGet);
		}
		[HttpPost]
		public ActionResult importSubCourseRecDates(long courseID, long intCourseBuilderId)
		{
			// Builds one two-element list per hole of the builder, regular start then regular end,
			// so the client always receives complete pairs.
			List<List<DateTime>> lstRecDates = new List<List<DateTime>>();
			var courseInfo = Db.GF_CourseInfo.FirstOrDefault(k => k.ID == courseID);
			var obs = Db.GF_CourseBuilderHolesDetail.Where(x => x.CourseBuilderID == intCourseBuilderId).ToList();


			foreach (var item in obs)
			{

				List<DateTime> dates = new List<DateTime>();
				if (item.DateRegularStart != null)
				{
					dates.Add((DateTime)item.DateRegularStart);
				}
				else
				{
					// An unset date falls back to today's UTC date at midnight, and the same
					// fallback applies to the end date.
					dates.Add(DateTime.UtcNow.Date);
				}

				if (item.DateRegularEnd != null)
				{
					dates.Add((DateTime)item.DateRegularEnd);
				}
				else
				{
					dates.Add(DateTime.UtcNow.Date);
				}
				lstRecDates.Add(dates);
			}
			return Json(lstRecDates, JsonRequestBehavior.AllowGet);
		}
		#endregion

		#endregion


		#region Edit Course
		/// <summary>
		/// This method is for Updating the Edited Hole Entry from the History Using AJAX
		/// </summary>
		/// <returns>Returns the Json Response</returns>
		/// <param name="model">Data of hole to be edited</param>
		[HttpPost]
		public JsonResult editHoleHistory(GF_CourseBuilderHolesDetail model)
		{
			// All twelve schedule dates come from raw request fields rather than the bound model,
			// each parsed by setConvertDateTime, so a missing or malformed field clears that date
			// on the hole to null.
			DateTime? DateRegularStart = setConvertDateTime(Request["DateRegularStart"], "MM/dd/yyyy HH:mm");
			DateTime? DateRegularEnd = setConvertDateTime(Request["DateRegularEnd"], "MM/dd/yyyy HH:mm");
			DateTime? DateReplayStart = setConvertDateTime(Request["DateReplayStart"], "MM/dd/yyyy HH:mm");
			DateTime? DateReplayEnd = setConvertDateTime(Request["DateReplayEnd"], "MM/dd/yyyy HH:mm");

			DateTime? DateSuccessiveStart = setConvertDateTime(Request["DateSuccessiveStart"], "MM/dd/yyyy HH:mm");
			DateTime? DateSuccessiveEnd = setConvertDateTime(Request["DateSuccessiveEnd"], "MM/dd/yyyy HH:mm");
			DateTime? DateStandardStart = setConvertDateTime(Request["DateStandardStart"], "MM/dd/yyyy HH:mm");
			DateTime? DateStandardEnd = setConvertDateTime(Request["DateStandardEnd"], "MM/dd/yyyy HH:mm");

			DateTime? DateSpecialStart = setConvertDateTime(Request["DateSpecialStart"], "MM/dd/yyyy HH:mm");
			DateTime? DateSpecialEnd = setConvertDateTime(Request["DateSpecialEnd"], "MM/dd/yyyy HH:mm");
			DateTime? DatePrivilageStart = setConvertDateTime(Request["DatePrivilageStart"], "MM/dd/yyyy HH:mm");
			DateTime? DatePrivilageEnd = setConvertDateTime(Request["DatePrivilageEnd"], "MM/dd/yyyy HH:mm");


			EFRepositry<GF_CourseBuilderHolesDetail> repo = new EFRepositry<GF_CourseBuilderHolesDetail>();
			AdmResp resp = new AdmResp();

			// The hole is reloaded by ID and every posted field overwrites the stored one,
			// CourseBuilderID included, so a field the client leaves out is written with whatever
			// value model binding gave it.
			GF_CourseBuilderHolesDetail Ob = Db.GF_CourseBuilderHolesDetail.FirstOrDefault(x => x.ID == model.ID);

			Ob.DateRegularStart = DateRegularStart;
			Ob.DateRegularEnd = DateRegularEnd;
			Ob.DateReplayStart = DateReplayStart;
			Ob.DateReplayEnd = DateReplayEnd;
			Ob.DateSuccessiveStart = DateSuccessiveStart;
			Ob.DateSuccessiveEnd = DateSuccessiveEnd;
			Ob.DateStandardStart = DateStandardStart;
			Ob.DateStandardEnd = DateStandardEnd;

			Ob.DateSpecialStart = DateSpecialStart;
			Ob.DateSpecialEnd = DateSpecialEnd;
			Ob.DatePrivilageStart = DatePrivilageStart;
			Ob.DatePrivilageEnd = DatePrivilageEnd;

            Ob.Title = model.Title;
			Ob.WhiteTeeYards = model.WhiteTeeYards;

			Ob.BlueTeeYards = model.BlueTeeYards;
			Ob.GoldTeeYards = model.GoldTeeYards;
			Ob.BlackTeeYards = model.BlackTeeYards;
			Ob.SilverTeeYards = model.SilverTeeYards;
			Ob.RedTeeYards = model.RedTeeYards;
			Ob.GreenYards = model.GreenYards;
			Ob.Par = model.Par;
			Ob.HoleHandicap = model.HoleHandicap;
			Ob.Notes = model.Notes;
			Ob.CourseBuilderID = model.CourseBuilderID;


			repo.Update(Ob);
			resp.validationErrors = repo.SaveChanges();


			return Json(resp, JsonRequestBehavior.AllowGet);
		}


		/// <summary>
		/// This method is for Updating the Edited Course Data from the History Using AJAX
		/// </summary>
		/// <returns>Returns the Json Response</returns>
		/// <param name="model">Data of course to be edited</param>
		[HttpPost]
		public JsonResult editCourseInfoHistory(Model.CourseDetail model)
		{
			EFRepositry<GF_CourseInfo> repo = new EFRepositry<GF_CourseInfo>();
			AdmResp resp = new AdmResp();

			// The course is loaded through the repository's GetById rather than Db, and the two
			// arrival times come from raw request fields, becoming null when missing or malformed.
			GF_CourseInfo Ob = repo.GetById(model.ID);
			DateTime? HoleFirstArrivalTime = setConvertDateTime(Request["HoleFirstArrivalTime"], "MM/dd/yyyy HH:mm");
			DateTime? HoleLastArrivalTime = setConvertDateTime(Request["HoleLastArrivalTime"], "MM/dd/yyyy HH:mm");

			Ob.COURSE_NAME = model.COURSE_NAME;
			Ob.CITY_NAME = model.CITY_NAME;
			Ob.STATE_NAME = model.STATE_NAME;
			Ob.ADDRESS = model.ADDRESS;
			Ob.ATTCHMENT_URL_1 = model.ATTCHMENT_URL_1;
			Ob.ATTCHMENT_URL_2 = model.ATTCHMENT_URL_2;
			Ob.NO_OF_HOLES = model.NO_OF_HOLES;
			Ob.COURSE_LENGTH = model.COURSE_LENGTH;
			Ob.PARKING_DESC = model.PARKING_DESC;
			// USER_ID is the only field kept when the posted value is null; every other field is
			// overwritten exactly as posted.
			Ob.USER_ID = model.USER_ID ?? Ob.USER_ID;
			Ob.HOLE_CLOSE_MINS = model.HOLE_CLOSE_MINS;
			Ob.HOLE_FIRST_LAST_TIME = model.HOLE_FIRST_LAST_TIME;
			Ob.CHECK_IN_BEFORE_HOURS = model.CHECK_IN_BEFORE_HOURS;
			Ob.CANCELLATION = model.CANCELLATION;
			Ob.HOLE_FIRST_ARRIVAL_TIME = HoleFirstArrivalTime;
			Ob.HOLE_LAST_ARRIVAL_TIME = HoleLastArrivalTime;

			repo.Update(Ob);
			resp.validationErrors = repo.SaveChanges();

			return Json(resp, JsonRequestBehavior.AllowGet);
		}


		/// <summary>
		/// This Method is for Approving or Disapproved the courses
		/// </summary>
		/// <param name="courseID">form ID</param>
		/// <returns>Returns Json Response</returns>
		[HttpPost]
		public ActionResult Approvedunapproved(long courseID)
		{
			GF_CourseInfo ob = Db.GF_CourseInfo.FirstOrDefault(x => x.ID == courseID);

			AdmResp resp = new AdmResp();


			// Each call flips IS_IMPORTED: 1 becomes 0, and any other stored value becomes 1.
			if (ob.IS_IMPORTED == 1)
				ob.IS_IMPORTED = 0;
			else
				ob.IS_IMPORTED = 1;

			EFRepositry<GF_CourseInfo> repo = new EFRepositry<GF_CourseInfo>();
			repo.Update(ob);
			resp.validationErrors = repo.SaveChanges();
			return Json(resp, JsonRequestBehavior.AllowGet);
		}


		/// <summary>
		/// This method returns the latest refund requests
		/// </summary>
		/// <returns>Returns the refund history</returns>
		[HttpPost]
		public CourseBuilderHistory GetRefund(long? TimeZoneOffSet, int PageNum = 1)
		{
			const int pageSize = 15;
			// The later OrderByDescending on RespondDate decides the final order, so the result is
			// the 15 requests with the latest RespondDate rather than a name-sorted page.
			var r = (from x in Db.GF_RefundRequest
					 where x.ID > 0
					 orderby x.GF_Order.GF_Golfer.FirstName
					 select new
					 {
						 x.GF_Order.GF_Golfer.FirstName,
						 x.GF_Order.GF_Golfer.LastName,
						 x.GF_Order.GF_CourseInfo.COURSE_NAME,
						 x.CourseFeeAmt,
						 x.MemberFeeAmt,
						 x.DiscountAmt,
						 x.OrderId,
						 x.RespondDate,


					 }).OrderByDescending(x => x.RespondDate).Take(pageSize).ToList();




			CourseBuilderHistory objResx = new CourseBuilderHistory();
			// Rebuilds plain GF_RefundRequest objects holding only the projected fields, with stub
			// order, golfer and course objects, so callers can read names through the usual
			// navigation path.
			objResx.lstRefunds = r.Select(x => new GF_RefundRequest
			{
				GF_Order = new GF_Order()
				{
					GF_Golfer = new GF_Golfer() { FirstName = x.FirstName, LastName = x.LastName },
					GF_CourseInfo = new GF_CourseInfo() { COURSE_NAME = x.COURSE_NAME }
				},
				CourseFeeAmt = x.CourseFeeAmt,
				MemberFeeAmt = x.MemberFeeAmt,
				DiscountAmt = x.DiscountAmt,
				OrderId = x.OrderId,
				RespondDate = x.RespondDate
			}).ToList();

			return objResx;
		}

		[HttpPost]
		public ActionResult AddMoreRefundsHistory(long? TimeZoneOffSet, int PageNum = 1)
		{
			AdmResp resp = new AdmResp();

			const int pageSize = 15;

			// Takes the newest pageSize × PageNum refunds by ID and returns them oldest first;
			// PageNum 2, for example, yields up to 30 rows, repeating the first page as well.
			resp.lstRefunds = Db.GF_RefundRequest.OrderByDescending(row => row.ID).Take((pageSize * PageNum)).OrderBy(x => x.ID).ToList();
			// The zone comes from the _tz cookie, else the posted offset, else an empty string.
			// Each order's CreatedDate is overwritten in memory with the converted value before
			// serialising; this method does not save it.
			resp.lstRefunds.ForEach(x => x.GF_Order.CreatedDate = CommonFunctions.DateByTimeZone(Request.Cookies["_tz"] != null ? Request.Cookies["_tz"].Value : TimeZoneOffSet != null ? TimeZoneOffSet.Value.ToString() : string.Empty, x.GF_Order.CreatedDate));
			return Json(resp, "text/html", JsonRequestBehavior.AllowGet);
		}


		/// <summary>
		/// This method is for Editing the Refund Entry from the History Using AJAX
		/// </summary>
		/// <returns>Returns the Json Response</returns>
		/// <param name="model">Data of refund to be updated</param>
		[HttpPost]
		public JsonResult editHistoryRefund(GF_RefundRequest model)
		{
			// Only the three amount fields are copied from the post; any failure is logged and its
			// base message returned in validationErrors instead of an error response.
			GF_RefundRequest Ob = Db.GF_RefundRequest.FirstOrDefault(x => x.ID == model.ID);

			EFRepositry<GF_RefundRequest> repo = new EFRepositry<GF_RefundRequest>();

			AdmResp resp = new AdmResp();

			try
			{
				Ob.CourseFeeAmt = model.CourseFeeAmt;
				Ob.MemberFeeAmt = model.MemberFeeAmt;
				Ob.DiscountAmt = model.DiscountAmt;
				repo.Update(Ob);
				resp.validationErrors = repo.SaveChanges();
			}
			catch (Exception e)
			{
				ErrorClass.WriteLog(e.GetBaseException(), System.Web.HttpContext.Current.Request);
				resp.validationErrors = new List<string> { e.GetBaseException().Message };
			}
			return Json(resp, JsonRequestBehavior.AllowGet);
		}

		/// <summary>
		/// This method returns the latest course builder history
		/// </summary>
		/// <returns>Returns the course builder history</returns>
		[HttpPost]
		public CourseBuilderHistory GetEditCourseHistory(long? TimeZoneOffSet, int PageNum = 1)
		{
			const int pageSize = 50;

			return new CourseBuilderHistory
			{
				lstHistory = Db.GF_CourseBuilder.OrderByDescending(row => row.ID).Take(pageSize).OrderBy(x => x.ID).ToList()
				.Select(x => new GF_CourseBuilder
				{
					Title = x.Title,
					IS_APPROVED = x.IS_APPROVED,
					USER_ID = x.USER_ID,
					GF_Golfer = new GF_Golfer() { FirstName = x.GF_Golfer?.FirstName, LastName = x.GF_Golfer?.LastName },
					ID = x.ID,
					CREATED_DATE = CommonFunctions.DateByTimeZone(Request.Cookies["_tz"] != null ? Request.Cookies["_tz"].Value : TimeZoneOffSet != null ? TimeZoneOffSet.Value.ToString() : string.Empty, x.CREATED_DATE)
				}).ToList()
			};
		}


		/// <summary>
		/// This method Add More Histories for the Admin DashBoard
		/// </summary>
		/// <returns>Returns Json Response</returns>
		[HttpPost]
		public ActionResult AddMoreHistories(long? TimeZoneOffSet, int PageNum = 1)
		{
			AdmResp resp = new AdmResp();

			const int pageSize = 50;

			// Grows by 50 per page, so PageNum 3 returns the newest 150 builders oldest first,
			// each call including all earlier pages.
			var r = Db.GF_CourseBuilder.OrderByDescending(row => row.ID).Take(pageSize * PageNum).OrderBy(x => x.ID);
			resp.lstHistory = r.ToList();
			// CREATED_DATE on the loaded entities is replaced in memory by the converted time;
			// nothing is saved here.
			resp.lstHistory.ForEach(x => x.CREATED_DATE = CommonFunctions.DateByTimeZone(Request.Cookies["_tz"] != null ? Request.Cookies["_tz"].Value : TimeZoneOffSet != null ? TimeZoneOffSet.Value.ToString() : string.Empty, x.CREATED_DATE));

			return Json(resp, "text/html", JsonRequestBehavior.AllowGet);
		}


		/// <summary>
		/// This method is for Updating the Edited Extra Package Data from the History Using AJAX
		/// </summary>
		/// <returns>Returns the Json Response</returns>
		/// <param name="model">Data of Package to be updated</param>
		[HttpPost]
		public JsonResult editPackageHistory(GF_CourseBuilderExtraPackageInfo model)
		{
			// Only title, player limits and price are copied onto the stored package; a failure is
			// logged and its base message returned in validationErrors.
			GF_CourseBuilderExtraPackageInfo Ob = Db.GF_CourseBuilderExtraPackageInfo.FirstOrDefault(x => x.ID == model.ID);

			EFRepositry<GF_CourseBuilderExtraPackageInfo> repo = new EFRepositry<GF_CourseBuilderExtraPackageInfo>();

			AdmResp resp = new AdmResp();

			try
			{
				Ob.PackageTitle = model.PackageTitle;
				Ob.MinPlayer = model.MinPlayer;
				Ob.MaxPlayer = model.MaxPlayer;
				Ob.PackagePrice = model.PackagePrice;
				repo.Update(Ob);
				resp.validationErrors = repo.SaveChanges();
			}
			catch (Exception e)
			{
				ErrorClass.WriteLog(e.GetBaseException(), System.Web.HttpContext.Current.Request);
				resp.validationErrors = new List<string> { e.GetBaseException().Message };
			}

			return Json(resp, JsonRequestBehavior.AllowGet);
		}


		/// <summary>
		/// This method is for Updating the Edited Part Member Data from the History Using AJAX
		/// </summary>
		/// <returns>Returns the Json Response</returns>
		/// <param name="model">Data of Package to be updated</param>
		[HttpPost]
		public JsonResult editParMemberHistory(GF_PartTime_MemberClosePolicy model)
		{
			// Copies the member start and close dates and both pairs of times onto the stored
			// policy; a failure is logged and its base message returned in validationErrors.
			GF_PartTime_MemberClosePolicy Ob = Db.GF_PartTime_MemberClosePolicy.FirstOrDefault(x => x.ID == model.ID);

			EFRepositry<GF_PartTime_MemberClosePolicy> repo = new EFRepositry<GF_PartTime_MemberClosePolicy>();

			AdmResp resp = new AdmResp();

			try
			{
				Ob.MemberStartDate = model.MemberStartDate;
				Ob.MemberCloseDate = model.MemberCloseDate;
				Ob.StartTime = model.StartTime;
				Ob.EndTime = model.EndTime;
				Ob.AfterDaysStTime = model.AfterDaysStTime;
				Ob.AfterDaysEnTime = model.AfterDaysEnTime;
				repo.Update(Ob);
				resp.validationErrors = repo.SaveChanges();
			}
			catch (Exception e)
			{
				ErrorClass.WriteLog(e.GetBaseException(), System.Web.HttpContext.Current.Request);
				resp.validationErrors = new List<string> { e.GetBaseException().Message };
			}

			return Json(resp, JsonRequestBehavior.AllowGet);
		}
		#endregion

		#region Create Course
		/// <summary>
		/// Creation of New Course
		/// </summary>
		/// <returns>Returns the view</returns>
		public ActionResult CreateCourse()
		{
			return View();
		}


		/// <summary>
		/// This method returns the selected course for the part member policy in Edit Course Using Ajax
		/// </summary>
		/// <returns>Returns Json Response</returns>
		[HttpPost]
		public ActionResult publishPartMemberPolicy(long courseID)
		{
			// Echoes back the ID of the course found for courseID with success set; no data
			// changes.
			GF_CourseInfo obSelectedCourse = Db.GF_CourseInfo.FirstOrDefault(row => row.ID == courseID);

			AdmResp resp = new AdmResp();
			resp.courseID = obSelectedCourse.ID;
			resp.success = true;
			return Json(resp, JsonRequestBehavior.AllowGet);
		}

		#endregion

		#endregion

		#region Dice And Spin
		public ActionResult DiceAndSpin()
		{
			return View();
		}
		#endregion

		#region AdminSetting
		/// <summary>
		/// Backing field for CurrentUser; null until first read, then reused for the rest of this
		/// controller instance.
		/// </summary>
		private GF_Golfer currentUser;

		/// <summary>
		/// The golfer that the request is about (posted as golferID), loaded through Db.
		/// </summary>
		private GF_Golfer CurrentUser
		{
			get
			{
				// Loaded lazily on first access. A missing golferID converts to 0 and so finds no
				// golfer, while a non-numeric value makes Convert.ToInt64 throw.
				if (currentUser == null)
				{
					long golferID = Convert.ToInt64(Request["golferID"]);
					currentUser = Db.GF_Golfer.FirstOrDefault(x => x.ID == golferID);
				}
				return currentUser;
			}
		}

		/// <summary>
		/// Tells CurrentUser that the account is approved: 0 by e-mail, 1 in the golfer's message list.
		/// </summary>
		private void ApproveMessage(int type)
		{
			try
			{
				string text = "Your account has been approved.";
				// Type 0 sends an e-mail; every other value adds a GF_Messages row from the
				// logged-in admin to the golfer and saves it at once.
				if (type == 0)
				{
					// Uses the first SMTP settings row of the golfer's course, or of the logged-in
					// admin's course when the golfer has none.
					GF_SMTPSettings smtp = new Repositories.Templates().GetSMTPSettings(CurrentUser.CourseID ?? LoginInfo.CourseId).First();
					using (var client = new System.Net.Mail.SmtpClient(smtp.SMTPHost, smtp.SMTPPort))
					{
						// SSL is switched on when either the SSL or the TLS flag is set, and
						// credentials are attached only when a user name is configured.
						client.EnableSsl = smtp.EnableSsl || smtp.EnableTls;
						if (!string.IsNullOrEmpty(smtp.SMTPUserName))
							client.Credentials = new System.Net.NetworkCredential(smtp.SMTPUserName, smtp.SMTPPassword);
						client.Send(new System.Net.Mail.MailMessage(smtp.FromEmail, CurrentUser.Email, "Account approved", text));
					}
				}
				else
				{
					Db.GF_Messages.Add(new GF_Messages { MsgFrom = LoginInfo.UserId, MsgTo = CurrentUser.ID, Message = text, IsMessagesToGolfer = true, CreatedDate = DateTime.UtcNow });
					Db.SaveChanges();
				}
			}
			catch (Exception e)
			{
				// Failures are logged and swallowed, so a notice that cannot be sent never undoes
				// the approval the caller has already saved.
				ErrorClass.WriteLog(e.GetBaseException(), System.Web.HttpContext.Current.Request);
			}
		}

		public ActionResult AdminSetting()
		{
			return View();
		}

		[HttpPost]
		public async Task<JsonResult> EditGolferProfile()
		{
			AdmResp resp = new AdmResp();
			// The success message is set up front, so on the demo site, where every change is
			// skipped, the response still carries it with flag left false.
			resp.msg = "Profile saved successfull";
			if(CommonFunctions.IsDemoSite() == false)
			{

				long golferid = Convert.ToInt64(Request["golferID"]);
				Fenvoria.Models.GF_Golfer golfer = Db.GF_Golfer.FirstOrDefault(x => x.ID == golferid);
				string firstName = Request["firstName"];
				string lastName = Request["lastName"];
				string storeName = Request["storeName"];
				string gender = Request["gender"];
				string streetAddress = Request["streetAddress"];
				string section = Request["section"];
				string city = Request["city"];
				string state = Request["state"];
				string country = Request["country"];
				string zip = Request["zip"];
				string cartieNumber = Request["cartieNumber"];

				if (golfer != null)
				{
					int lenNum = 0;

					bool isAlph = true;
					// A cartie number is handled only for golfers whose IsOnline is explicitly
					// false; a null IsOnline counts as online. The number must parse as an int and
					// be held by no other golfer, or equal the golfer's own, so re-posting the
					// stored number is accepted.
					if((golfer.IsOnline ?? true) == false && (string.IsNullOrEmpty(cartieNumber) == false))
					{
						if(int.TryParse(cartieNumber, out lenNum))
						{
							if((Db.GF_Golfer.Any(x => (x.cartieNo == cartieNumber)) == false || (cartieNumber == golfer.cartieNo)))
							{
								golfer.cartieNo = cartieNumber;
							}
							else
							{
								resp.msg = "Partner Phone Number already registered.";
							}
						}
						else
						{
							resp.msg = "Please enter numeric Partner Phone Number.";
							// A non-numeric cartie number also blocks the first-name change below
							// through isAlph, while the other fields are still applied.
							isAlph = false;
						}
					}
					if(string.IsNullOrEmpty(firstName) != true && isAlph == true)
					{
						golfer.FirstName = firstName;
					}
					// Blank fields leave the stored value unchanged, so no profile field can be
					// cleared through this endpoint.
					if(string.IsNullOrEmpty(lastName) != true)
					{
						golfer.LastName = lastName;
					}
					if(string.IsNullOrEmpty(gender) == false)
					{
						golfer.Gender = gender;
					}
					if(string.IsNullOrEmpty(streetAddress) == false)
					{
						golfer.StreetAddress = streetAddress;
					}
					if(string.IsNullOrEmpty(section) == false)
					{
						golfer.Section = section;
					}
					if(string.IsNullOrEmpty(city) == false)
					{
						golfer.City = city;
					}
					if(string.IsNullOrEmpty(state) == false)
					{
						golfer.State = state;
					}
					if(string.IsNullOrEmpty(country) == false)
					{
						golfer.Country = country;
					}
					if(string.IsNullOrEmpty(zip) == false)
					{
						golfer.Zip = zip;
					}
				}
				await Db.SaveChangesAsync();
				// The history entry passes CurrentUser.ID and golferid, both resolved from the
				// same golferID request field.
				CommonFunctions.ClassHistory(Db, ClassHistory.HistoryType.EDIT_ADMIN_GOLFER_PROFILE, "", "EditGolferProfile", CurrentUser.ID, golferid);

				resp.flag = true;
			}
			return Json(resp, JsonRequestBehavior.AllowGet);
		}

		[HttpPost]
		public async Task<JsonResult> DisableGolfer()
		{
			AdmResp resp = new AdmResp();
			try
			{
				resp.userx = new Model.AdmGolferNstatus();
				resp.userx.user = CurrentUser;
				// Works as a toggle on IsApprovedForOldCourse: 0 becomes 1 and sends both approval
				// notices, while any other value, 1 included, becomes -1 with no notice.
				if(resp.userx.user.IsApprovedForOldCourse == 0)
				{
					resp.userx.user.IsApprovedForOldCourse = 1;
					resp.userx.isapprv = true;
					// Saving before sending means the approval stands even if a notice fails,
					// since ApproveMessage logs its own errors.
					await Db.SaveChangesAsync();

					ApproveMessage(0);
					ApproveMessage(1);
				}
				else
				{
					resp.userx.user.IsApprovedForOldCourse = -1;
					resp.userx.isapprv = false;
					await Db.SaveChangesAsync();
				}
			}
			catch(Exception e)
			{
				ErrorClass.WriteLog(e.GetBaseException(), System.Web.HttpContext.Current.Request);
			}
			return Json(resp, JsonRequestBehavior.AllowGet);
		}
		#endregion

		#region Account Settings
		public ActionResult AccountSetting()
		{
			return View();
		}
		#endregion

		#region Reports
		public ActionResult Reports()
		{
			return View();
		}
		#endregion

		#region TemporaryCommissionReport
		public ActionResult TemporaryCommissionReport()
		{

			try
			{
				// Runs on its own FenvoriaEntities context, disposed after the query, rather than
				// the shared Db.
				using(var cx = new FenvoriaEntities())
				{
					// Covers orders in the current calendar month by the database server's clock
					// and returns one row per order date carrying the month's total
					// GolferPlatformFee, that total times 0.03 and times 0.01, and the month's
					// total TaxAmount; the month figures repeat on every row. For example, two
					// orders on different days with fees 10 and 20 give two rows, each with Price
					// 30, Tax3 0.9 and Tax1 0.3.
					string quary = @"with aggregateData as(select GolferPlatformFee , TaxAmount  , cast(OrderDate as date) OrderDate  from GF_Order  where MONTH(OrderDate) = MONTH(GetDate()) AND YEAR(OrderDate) = YEAR(Getdate())), TotalPrice as(select sum(GolferPlatformFee) Price from aggregateData),  Tax3 as(select sum(GolferPlatformFee*0.03) Price from aggregateData), Tax1 as (select sum(GolferPlatformFee*0.01) Price from aggregateData)  select tp.Price,tax.Price Tax3, tax1.Price Tax1,(cast(OrderDate as nvarchar(max))) Date, (select sum(TaxAmount) from aggregateData) TaxFee from aggregateData , TotalPrice tp , Tax1 tax1 , Tax3 tax group by cast(OrderDate as date),tp.Price,tax.Price,tax1.Price";
					var reader = (cx.Database.SqlQuery<CommissionReportRow>(quary)).ToList();

					var list = new List<CommissionReportRow>();
					// Keeps only the first row for each Date string, so the list holds at most one
					// row per day.
					foreach(var x in reader)
					{
						if(list.Any(y => y.Date == x.Date) == false)
						{
							list.Add(x);
						}
					}
					return Json(list, JsonRequestBehavior.AllowGet);
				}
			}
			catch(Exception e)
			{
				ErrorClass.WriteLog(e.GetBaseException(), System.Web.HttpContext.Current.Request);
			}
			// On failure the error is logged and the action returns null, which MVC renders as an
			// empty response.
			return null;


		}

		#endregion
	}

}
