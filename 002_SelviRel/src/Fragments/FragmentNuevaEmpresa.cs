/*
 * Shows a page where a company can request lottery tickets: a swipeable slider with five images, a
 * page indicator image, and two text fields with a continue button. OnCreateView inflates the
 * layout and calls cargarSlider, which builds the pager adapter from image resources through
 * createImageFragment. It then wires the button to OpenChatCrisp and keeps the indicator in step
 * with the current slide. When both fields are filled, OpenChatCrisp shows a confirmation dialog
 * whose accept button opens a chat web page in an external viewer with the field values in the
 * query string.
 */
using System;
using Android.App;
using Android.Graphics;
using Android.OS;
using Android.Support.V4.App;
using Android.Support.V4.View;
using Android.Views;
using Android.Widget;
using Android.Content;
using Android.Net;
using RalsaRex.Utils;
using RalsaRex.Models;
using RalsaRex.Services;
using Android.Net.Http;
using Android.Text;
using SelviRel.Activities.Settings;
using System.Collections.Generic;
using SelviRel.Adapters;
using SelviRel.utils;
using RalsaRex.Enums;

namespace SelviRel.Fragments
{
    public class FragmentNuevaEmpresa : Android.Support.V4.App.Fragment
    {
        private const string ARG_SECTION_NUMBER = "section_number";
        private ImageFragmentStatePagerAdapter imageFragmentPagerAdapter;

        private ViewPager viewPager;

        private Button continuar;
        private EditText cantidad;
        private EditText numero;

        private ImageView imgPos;

        /// <summary>
        /// Stores the section number in the fragment's arguments Bundle, so the value is restored
        /// by the framework along with the fragment when it is recreated.
        /// </summary>
        public static FragmentNuevaEmpresa newInstance(int sectionNumber)
        {
            FragmentNuevaEmpresa fragment = new FragmentNuevaEmpresa();
            Bundle args = new Bundle();
            args.PutInt(ARG_SECTION_NUMBER, sectionNumber);
            fragment.Arguments = args;
            return fragment;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View rootView = inflater.Inflate(Resource.Layout.fragment_nueva_empresa, container, false);

            #region slider

            viewPager = rootView.FindViewById<ViewPager>(Resource.Id.viewpager_nueva_empresa);
            viewPager.Adapter = imageFragmentPagerAdapter;
            cargarSlider();

            #endregion

            continuar = rootView.FindViewById<Button>(Resource.Id.btnContinuarNuevaEmpresa);
            cantidad = rootView.FindViewById<EditText>(Resource.Id.cantidad_nueva_empresa);
            numero = rootView.FindViewById<EditText>(Resource.Id.numero_nueva_empresa);

            // The handler validates the fields before anything is sent, so an empty field only
            // shows a toast.
            continuar.Click += delegate
            {
                OpenChatCrisp();
            };

            imgPos = rootView.FindViewById<ImageView>(Resource.Id.imgPos_nueva);
            // The indicator starts on the first image because the pager opens on page 0 and
            // PageSelected does not fire for that initial page.
            imgPos.SetImageResource(Resource.Drawable.empresas_pos_1);

            viewPager.PageSelected += delegate
            {
                // The indexes 0 to 4 match the five slides added in cargarSlider, in the same
                // order. An index outside that range falls to default and leaves the previous
                // indicator image in place.
                switch (viewPager.CurrentItem)
                {
                    case 0:
                        imgPos.SetImageResource(Resource.Drawable.empresas_pos_1);
                        break;
                    case 1:
                        imgPos.SetImageResource(Resource.Drawable.empresas_pos_2);
                        break;
                    case 2:
                        imgPos.SetImageResource(Resource.Drawable.empresas_pos_3);
                        break;
                    case 3:
                        imgPos.SetImageResource(Resource.Drawable.empresas_pos_4);
                        break;
                    case 4:
                        imgPos.SetImageResource(Resource.Drawable.empresas_pos_5);
                        break;
                    default:
                        break;
                }
            };

            return rootView;
        }

        public void OpenChatCrisp()
        {
            // Both fields must be non-empty strings. Text made only of spaces still counts as
            // filled, because only the empty string is rejected.
            if (cantidad.Text != "" && numero.Text != "")
            {
                var message = "Hola, quería más información de lotería para mi empresa. Necesitamos " + cantidad.Text + " décimos del número " + numero.Text;

                AlertDialog.Builder alert = new AlertDialog.Builder(this.Activity);

                alert.SetTitle("¡Hecho!");
                alert.SetMessage("¡Hemos recibido tu petición! Pronto nos pondremos en contacto contigo ;)");
                // The chat page is opened only from this accept handler, so the request reaches
                // the chat after the user confirms the dialog.
                alert.SetPositiveButton("Aceptar", (senderAlert, args) =>
                {
                    //Envias la info por el chat crisp
                    Android.Net.Uri uri = Android.Net.Uri.Parse("https://go.crisp.chat/chat/embed/?website_id=YOUR_CRISP_WEBSITE_ID" +
                        "&user_email=empresa@shop.example&user_phone=" + cantidad.Text + "&user_nickname=" + numero.Text);
                    Intent intent = new Intent(Intent.ActionView, uri);
                    StartActivity(intent);
                });

                // Because the dialog cannot be cancelled, accepting it is the only way to close
                // it, and accepting always opens the chat page.
                alert.SetCancelable(false);

                Dialog dialog = alert.Create();
                dialog.Show();
            }
            else
            {
                Toast.MakeText(Activity, "Debes introducir la cantidad y el número", ToastLength.Long).Show();
            }
        }

        public void cargarSlider()
        {
            List<int> imagenes = new List<int>();
            // ChildFragmentManager is used because the slide fragments are nested inside this
            // fragment.
            imageFragmentPagerAdapter = new ImageFragmentStatePagerAdapter(ChildFragmentManager);
            imagenes.Add(Resource.Drawable.empresas_diapo_1);
            imagenes.Add(Resource.Drawable.empresas_diapo_2);
            imagenes.Add(Resource.Drawable.empresas_diapo_3);
            imagenes.Add(Resource.Drawable.empresas_diapo_4);
            imagenes.Add(Resource.Drawable.empresas_diapo_5);
            System.Console.WriteLine("El tamaño del slider es " + imagenes.Count);
            
            // Each resource id becomes one page, so the pager has five pages in the same order as
            // the list.
            foreach (var item in imagenes)
            {
                createImageFragment(item);
            }
            viewPager.Adapter = imageFragmentPagerAdapter;
        }

        /// <summary>
        /// Creamos el fragment que nos mostrara cada diapositiva de la App
        /// </summary>
        /// <param name="image">Recurso de la imagen de la diapositiva</param>
        private void createImageFragment(int image)
        {
            // The lambda captures this slide's image id. The ImageFragment created by the adapter
            // calls it later, from its own OnCreateView, to build the page view.
            imageFragmentPagerAdapter.addFragmentView((inflater, container, savedInstanceState) =>
            {
                var inflatedView = inflater.Inflate(Resource.Layout.item_pager, container, false);
                var picture = inflatedView.FindViewById<ImageView>(Resource.Id.img_item_pager);

                picture.SetImageResource(image);

                return inflatedView;
            });
        }
    }
}
